/*
 * Web page for dialogs that asks its Owner to show the page after the base load and to close it
 * before the base unload.
 */
using Newtonsoft.Json;
using QualaRex.WebBrowser.Interfaces;

namespace QualaRex.WebBrowser
{
    public class DialogWebPage:WebPage
    {
        public DialogWebPage(string name = "", string url = "")
            : base(name, url)
        {
        }

        public override void Load()
        {
            base.Load();
            var owner = Owner;
            if (owner != null)
                owner.ShowPage();
        }

        public override void UnLoad()
        {
            var owner = Owner;
            if (owner != null)
                owner.ClosePage();
            base.UnLoad();
        }

        //dialog page
        private string MakeParames(string module, string appPath, string name, string args = null)
        {
            // Builds module?json, e.g. ("m","p","n") gives
            // m?{"appPath":"p","preView":"n","args":null}.
            return string.Format("{0}?{1}", module, JsonConvert.SerializeObject(new
            {
                appPath = appPath,
                preView = name,
                args = args
            }));
        }
    }
}
