/*
 * Plain data holder pairing two public string fields, a folder identifier and a store identifier,
 * both null until assigned.
 */
namespace SmartCallMonitorApplication.CallMonitorControl.Helper
{
    public class OutlookFolderInfo
    {
        public string FolderId;
        public string StoreId;
    }
}
