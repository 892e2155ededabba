// Stand-in for Aspose.Email written for this project. PLAIN STAND-IN: no available package reads PST/OST,
// so this only checks the "!BDN" signature and offers an empty root folder with no messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public class MessageInfo
    {
        public string EntryIdString { get; set; }
    }

    public class MessageInfoCollection : List<MessageInfo> { }

    public class FolderInfoCollection : List<FolderInfo> { }

    public class FolderInfo
    {
        public string DisplayName { get; set; } = "";
        public string ContainerClass { get; set; } = "";
        public string EntryIdString { get; set; } = "";
        public FolderInfoCollection GetSubFolders() => new FolderInfoCollection();
        public MessageInfoCollection GetContents() => new MessageInfoCollection();
    }

    public class PersonalStorage : IDisposable
    {
        const string RootId = "root";

        public FolderInfo RootFolder { get; private set; }

        public static PersonalStorage FromFile(string path) => FromFile(path, true);

        public static PersonalStorage FromFile(string path, bool writable)
        {
            var sig = new byte[4];
            using (var s = File.OpenRead(path))
                if (s.Read(sig, 0, 4) != 4 || Encoding.ASCII.GetString(sig) != "!BDN")
                    throw new InvalidDataException("The file is not a valid PST/OST file");
            return new PersonalStorage { RootFolder = new FolderInfo { DisplayName = Path.GetFileNameWithoutExtension(path), EntryIdString = RootId } };
        }

        public bool TryToGetFolderById(string id, out FolderInfo folder)
        {
            folder = id == RootId ? RootFolder : null;
            return folder != null;
        }

        public IList<string> FindMessages(string folderEntryId) => new List<string>();

        public MapiMessage ExtractMessage(MessageInfo info) => ExtractMessage(info?.EntryIdString);

        public MapiMessage ExtractMessage(string entryId) => throw new InvalidOperationException("This store holds no messages: " + entryId);

        /// <summary>
        /// Disposing does nothing in this stub. Aspose's PersonalStorage releases the store it
        /// holds open.
        /// </summary>
        public void Dispose() { }
    }
}
