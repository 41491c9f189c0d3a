/*
 * A plug-in object that can be called by reference from another application domain, because it
 * derives from MarshalByRefObject. It holds a name that Put() prints, with a fixed default text,
 * while Put(string) prints its argument and returns a fixed banner.
 */
using System;
using SimpleInterface;

namespace SimpleLibrary
{
    [Serializable]
    public class PlugPut : MarshalByRefObject, IObjcet
    {
        private string plugName = "my plugName value is default!";

        public PlugPut()
        {

        }

        public PlugPut(string plusName)
        {
            // Goes through the property setter, which stores the value unchanged.
            PlugName = plusName;
        }

        public string PlugName
        {
            get { return plugName; }
            set { plugName = value; }
        }

        public void Put()
        {
            Console.WriteLine("Default plug value is:" + plugName);
        }

        public string Put(string plus)
        {
            Console.WriteLine("Put plus value is:" + plus);

            return "-------------------- PlugPut result info is welcome -------------------------";
        }

    }
}
