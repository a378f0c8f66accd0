using System.IO;
using UnityEngine;

namespace MELRAZOUnityFoundation
{
    /// <summary>
    /// 文件工具: paths under persistentDataPath and folder creation.
    /// </summary>
    public static class FileUtil
    {
        public static string FilePersistentPath(string name)
        {
            return Application.persistentDataPath + "/" + name;
        }

        /// <summary>Creates the folder, and any missing parents, when it does not exist yet.</summary>
        public static void DirCreate(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }
}
