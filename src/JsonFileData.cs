/*
 * Holds one record from the shortcut list: camera address, shortcut path and user.
 */
namespace SyveTec
{
    public class JsonFileData
    {
        public string CameraIpAddress { get; set; }
        public string ShortcutLocation { get; set; }
        public string UserName { get; set; }
    }
}
