/*
 * Holds the identity and resource details that go with protected content, and turns them to and
 * from UTF-8 JSON bytes. Serialize writes every public property not marked JsonIgnore, with dates
 * in ISO 8601 form. Deserialize parses such bytes into a fresh instance and copies its values onto
 * this one. UserPlatformID is kept out of the JSON and travels only inside the encoded Key
 * property. Validate checks the instance against an optional expression, and the two subclasses
 * fill in fixed sample values.
 */
using System;
using System.Text;
using System.Linq.Expressions;
using EmitMapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime;
using Simulate3DPlayer.ICore;

namespace Simulate3DPlayer.Crypto
{
    //用户身份信息
    public class SignInfo : ISignInfo
    {
      
        #region ISignInfo 接口成员
        /// <summary>
        /// Serialize leaves this out and Deserialize's mapper skips it too, so a condition already
        /// set on this instance stays in place after reading data.
        /// </summary>
        [JsonIgnore]
        public Expression<Func<SignInfo, bool>> Criteria
        {
            get;
            set;
        }
        //验证是否满足条件，未设置条件时视为通过
        public bool Validate()
        {
            if (Criteria == null)
            {
                return true;
            }
            // The expression is compiled again on every call and run against this instance; its
            // result is returned unchanged.
            return Criteria.Compile().Invoke(this);
            
        }
        /// <summary>
        /// Not written to JSON directly; its value is carried by Key instead, and the Key setter
        /// fills this property back in when the JSON is read.
        /// </summary>
        [JsonIgnore]
        public string UserPlatformID
        {
            get;
            set;
        }
        /// <summary>
        /// Simply mirrors UserPlatformID, so it changes whenever that property or Key is set.
        /// </summary>
        [JsonIgnore]
        public string ID {
            get { return UserPlatformID; }
        }
        public string UserAccount
        {
            get;
            set;
        }
        public string RegionPlatformID
        {
            get;
            set;
        }

        public string RegionName
        {
            get;
            set;
        }

        public string OrgPlatformID
        {
            get;
            set;
        }

        public string OrgName
        {
            get;
            set;
        }

        public DateTime BeginDateTime
        {
            get;
            set;
                
        }

        public DateTime EndDateTime
        {
            get;
            set;
        }

        public string ResPlatformID
        {
            get;
            set;
        }

        public string ResName
        {
            get;
            set;
        }

        public string ResVersion
        {
            get;
            set;
        }

        public string Tag
        {
            get;
            set;
        }

        public CryptoVersion CryptoVersion
        {
            get;
            set;
        }

        public string ResMainTyp
        {
            get;
            set;
        }

        public string ResSubType
        {
            get;
            set;
        }


        /// <summary>
        /// Position and Length are written by Serialize but skipped by Deserialize's mapper, so
        /// this instance keeps its own values; SymmHandler2 reads them when decrypting.
        /// </summary>
        public int Position
        {
            get;
            set;
        }

        public int Length
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置密钥
        /// </summary>
        public string Key
        {
            // The getter takes the UTF-8 bytes of UserPlatformID, passes them through
            // CryptographyHelper.XorByte with a fixed string, and Base64-encodes the result. The
            // setter runs the same steps in reverse order. Because Key is serialized and
            // UserPlatformID is not, this is how the ID reaches the JSON. The getter throws while
            // UserPlatformID is null, because Encoding.GetBytes rejects a null string.
            get
            {
                return Convert.ToBase64String(CryptographyHelper.XorByte(Encoding.UTF8.GetBytes(this.UserPlatformID), "UCSimulate"));
            }
            set
            {
                this.UserPlatformID = Encoding.UTF8.GetString(CryptographyHelper.XorByte(Convert.FromBase64String(value), "UCSimulate"));
            }
        }

        public string KeyWord
        {
            get;
            set;
        }

        /// <summary>
        /// 序列化为字节数组
        /// </summary>
        /// <returns></returns>
        public byte[] Serialize()
        {
            // IsoDateTimeConverter is used here and in Deserialize, so BeginDateTime and
            // EndDateTime are written and read in the same ISO 8601 form.
            var s = JsonConvert.SerializeObject(this, Formatting.None, new JsonSerializerSettings
            {
                Converters = { new IsoDateTimeConverter() }
            });

            return Encoding.UTF8.GetBytes(s);
        }

        /// <summary>
        /// 反序列化字节数组
        /// </summary>
        /// <param name="data"></param>
        public void Deserialize(byte[] data)
        {
            // Parsing into a new object runs the Key setter on that object, which restores its
            // UserPlatformID before any values are mapped across.
            var o = JsonConvert.DeserializeObject<SignInfo>(Encoding.UTF8.GetString(data), new JsonSerializerSettings
            {
                Converters = { new IsoDateTimeConverter() }
            });
            // Copies the members of the parsed object onto this one, except the three named here.
            // A member missing from the data arrives as its default value and overwrites what this
            // instance held.
            var mapper = new ObjectMapperManager().GetMapper<SignInfo, SignInfo>(
                new EmitMapper.MappingConfiguration.DefaultMapConfig().IgnoreMembers<SignInfo, SignInfo>
                ("Criteria","Length", "Position"));
            mapper.Map(o, this);

        }



        #endregion
    }

    //测试用

    public class SignInfo3 : SignInfo
    {
        /// <summary>
        /// Sample instance: it starts now, has EndDateTime at DateTime.MaxValue, no condition and
        /// empty resource fields, and its ResVersion is the current time as a Windows file time
        /// written as a decimal string.
        /// </summary>
        public SignInfo3()
        {
            this.BeginDateTime = DateTime.Now;
            this.Criteria = null;
            this.CryptoVersion = CryptoVersion.v1_3;
            this.EndDateTime = DateTime.MaxValue;
            this.ResName = "";
            this.ResPlatformID = "";
            this.ResVersion =  DateTime.Now.ToFileTime().ToString();
            this.Tag = "";
            this.UserPlatformID = "test-mydomain";
        }
    }

    public class SignInfo4 : SignInfo
    {
        /// <summary>
        /// Same values as SignInfo3 except CryptoVersion, which is V2_1 here.
        /// </summary>
        public SignInfo4()
        {
            this.BeginDateTime = DateTime.Now;
            this.Criteria = null;
            this.CryptoVersion = CryptoVersion.V2_1;
            this.EndDateTime = DateTime.MaxValue;
            this.ResName = "";
            this.ResPlatformID = "";
            this.ResVersion = DateTime.Now.ToFileTime().ToString();
            this.Tag = "";
            this.UserPlatformID = "test-mydomain";
        }
    }
}
