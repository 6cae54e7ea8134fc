// Stand-in for the Helpshift support SDK (Helpshift; service not available here): the support conversation is a
// popup on NativePopupBoard showing the user and metadata it would send, closed by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        static readonly HelpshiftSdk instance = new HelpshiftSdk();
        string userName;
        Dictionary<string, object> metaData = new Dictionary<string, object>();

        public static HelpshiftSdk getInstance() { return instance; }

        public void setNameAndEmail(string name, string email) { userName = name; }

        public void updateMetaData(Dictionary<string, object> metaData) { this.metaData = metaData; }

        public void showConversation(Dictionary<string, object> configMap)
        {
            var entry = new NativePopupBoard.Entry
            {
                title = "Contact support",
                message = "user " + userName + "; " + string.Join(", ", metaData.Select(p => p.Key + "=" + p.Value))
            };
            entry.buttons.Add(new KeyValuePair<string, Action>("Close", null));
            NativePopupBoard.Show(entry);
        }
    }
}
