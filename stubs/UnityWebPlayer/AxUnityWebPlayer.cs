// Stand-in for the Unity web player, an ActiveX host that can't run here, and for its interop
// namespace (AxUnityWebPlayerAXLib). It plays nothing: once shown with a src, and not between
// BeginInit and EndInit, it calls out once, as content does when it starts, and it paints src
// and each message it was sent and writes each to the console.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace AxUnityWebPlayerAXLib
{
    public delegate void _DUnityWebPlayerAXEvents_OnExternalCallEventHandler(object sender, _DUnityWebPlayerAXEvents_OnExternalCallEvent e);

    public class _DUnityWebPlayerAXEvents_OnExternalCallEvent
    {
        public string value;

        public _DUnityWebPlayerAXEvents_OnExternalCallEvent(string value)
        {
            this.value = value;
        }
    }

    public class AxUnityWebPlayer : Control, ISupportInitialize
    {
        private readonly List<string> lines = new List<string>();
        private bool started;
        private bool initializing;

        public string src { get; set; }

        /// <summary>
        /// Carries src to the control that receives it.
        /// </summary>
        public AxHost.State OcxState
        {
            get { return new SrcState(src); }
            set { src = ((SrcState)value).Src; }
        }

        public event _DUnityWebPlayerAXEvents_OnExternalCallEventHandler OnExternalCall;

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
        }

        public void EnableContextMenu(bool enable)
        {
        }

        public void SendMessage(string gameObject, string method, object value)
        {
            Show(gameObject + "." + method + "(" + value + ")");
        }

        private void Show(string line)
        {
            lines.Add(line);
            Console.WriteLine("AxUnityWebPlayer " + line);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!started && !initializing && src != null)
            {
                started = true;
                Show("src " + src);
                var handler = OnExternalCall;
                if (handler != null)
                {
                    handler(this, new _DUnityWebPlayerAXEvents_OnExternalCallEvent("start"));
                }
            }
            TextRenderer.DrawText(e.Graphics, string.Join(Environment.NewLine, lines), Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }

        private class SrcState : AxHost.State
        {
            public SrcState(string src)
                : base(new MemoryStream(), 1, false, null)
            {
                Src = src;
            }

            public string Src { get; private set; }
        }
    }
}
