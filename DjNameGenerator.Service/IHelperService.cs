/*
 * Declares helper members for version name, connectivity, market display, mail sending and text
 * copying.
 */
namespace DjNameGenerator.Service
{
    public interface IHelperService
    {
        string VersionName { get; }
        bool IsConnected { get; }
        void ShowMarket();
        void SendMail(string email, string subject);
        bool CopyText(string text);
    }
}
