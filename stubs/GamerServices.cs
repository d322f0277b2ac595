// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices, which MonoGame does not have:
// only the members the game calls. A message box is written to standard error, and the storage
// device selector hands back the one device of this machine (Storage.cs) at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Error
    }

    public static class Guide
    {
        // Every caller reports an error with one OK button and no callback, so nothing waits for an answer.
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons,
                                                       int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.Error.WriteLine(title + ": " + text);
            return Task.CompletedTask;
        }

        // The callback runs before this returns, as the caller reads the chosen paths on its next line.
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = Task.CompletedTask;
            callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }
    }
}
