/*
 * Windows Forms user control that hosts the Unity web player ActiveX control and drives it by
 * sending messages to its "WebPlayerTemplate" object. loadUnity3D stores the scene file, start
 * code and backup file path. It then builds one player only to capture its OcxState with src set,
 * and builds a second player from that state. When that player raises an external call, the
 * handler replays LoadFile with the stored values and deletes the backup file. LoadFile and
 * Activeted use axUnityWebPlayer, which is only created in loadUnity3D, so that must run first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AxUnityWebPlayerAXLib;
using System.IO;
using UCBook.Simulate;



namespace Simulate3DPlayer.controls
{
    public class UnityCtrl : UserControl
    {
        private AxUnityWebPlayer axUnityWebPlayer;
        private string _scene = "";
        private string _sceFile = "";
        private string _bakFile = "";
        private string _scence;
        private IContainer components;
        public UnityCtrl()
        {
            _scene = "";
            _sceFile = "";
            _bakFile = "";
            InitializeComponent();
        }

        /// <summary>
        /// 加载scn场景,scn为场景启动代码
        /// </summary>
        /// <param name="scn"></param>

        public void LoadFile(string file, string scn)
        {
            #region 加载激活unity代码

            // Activation is sent before any scene messages.
            this.axUnityWebPlayer.SendMessage("WebPlayerTemplate", "SendInfo", new UnityUntil1().ActivateCode());

            #endregion

            #region 加载代码
            // The scene code built from the file is sent last, after the tab change, the LoadScene
            // request and the optional check message.
            string begin = new UnityUntil1().LoadSceneCode(file);

            this.axUnityWebPlayer.SendMessage("WebPlayerTemplate", "ChangeTab", "change");
            this.axUnityWebPlayer.SendMessage("WebPlayerTemplate", "LoadScene", "begin");
            //通过scn来启动unity运行那块
            if (!string.IsNullOrEmpty(scn))
            {
                // Skipped when scn is null or empty.
                this.axUnityWebPlayer.SendMessage("WebPlayerTemplate", "SendCheckMsg", scn);
            }
            this.axUnityWebPlayer.SendMessage("WebPlayerTemplate", "SendNextMsg", begin);

            #endregion

        }

        ///读取unity3d文件
        /// <summary>
        /// 读取unity3d文件
        /// </summary>
        /// <param name="file"></param>
        public void loadUnity3D(string scnfile, string scn, string file = "")
        {
            // Kept in fields because axPlayer_OnExternalCall replays them later.
            _sceFile = scnfile;
            _scene = scn;
            _bakFile = file;
            #region 加载Unity3迪级组件

            axUnityWebPlayer = new AxUnityWebPlayer();
            axUnityWebPlayer.BeginInit();
            this.Controls.Add(axUnityWebPlayer);
            axUnityWebPlayer.EndInit();
            axUnityWebPlayer.src = file;

            // The state is captured after src is set, so the second player, created from this
            // state, starts with that source.
            AxHost.State axState = axUnityWebPlayer.OcxState;
            axUnityWebPlayer.IsAccessible = false;
            axUnityWebPlayer.Dispose();

            axUnityWebPlayer = new AxUnityWebPlayer();
            axUnityWebPlayer.BeginInit();
            axUnityWebPlayer.OcxState = axState;
            axUnityWebPlayer.EnableContextMenu(false);
            axUnityWebPlayer.Dock = DockStyle.Fill;
            // Only this second instance has the handler, so each external call reloads the scene
            // and deletes the backup file.
            axUnityWebPlayer.OnExternalCall += new AxUnityWebPlayerAXLib._DUnityWebPlayerAXEvents_OnExternalCallEventHandler(axPlayer_OnExternalCall);
            this.Controls.Add(axUnityWebPlayer);
            axUnityWebPlayer.EndInit();

            #endregion

        }

        public void axPlayer_OnExternalCall(object sender, _DUnityWebPlayerAXEvents_OnExternalCallEvent e)
        {
            try
            {

                LoadFile(_sceFile, _scene);
                // With the default empty file path File.Exists returns false, so nothing is
                // deleted.
                if (File.Exists(_bakFile))
                {
                    File.Delete(_bakFile);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Activeted()
        {
            #region 加载激活unity代码

            this.axUnityWebPlayer.SendMessage("WebPlayerTemplate", "SendInfo", new UnityUntil1().ActivateCode());

            #endregion 
        }

        /// <summary>
        /// Backed by _scence, which loadUnity3D never sets, unlike _scene.
        /// </summary>
        public String Scence
        {
            get { return _scence; }
            set { _scence = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "UnityCtrl";
            this.Size = new Size(547, 426);
            this.ResumeLayout(false);
        }
    }
}
