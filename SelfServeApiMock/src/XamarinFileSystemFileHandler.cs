using System;
using System.IO;
using WireMock.Handlers;

namespace SelfServeApiMock
{
    /// <summary>
    /// The mock's file handler for saved mappings, unmatched requests and body files, over a folder
    /// in the app's own data folder (the one place a phone app may write). The reading and writing
    /// is WireMock's local file handler's, rooted at that folder.
    /// </summary>
    public class XamarinFileSystemFileHandler : LocalFileSystemHandler
    {
        public XamarinFileSystemFileHandler()
            : base(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SelfServeApiMock"))
        {
        }
    }
}
