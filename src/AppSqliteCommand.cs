using MELRAZOUnityFoundation;
using SqliteForUnity3D;
using System.IO;
using UnityEngine;

namespace DorriRo
{
    /// <summary>
    /// sqlite数据库
    /// </summary>
    public class AppSqliteCommand : MonoBehaviour
    {
        /// <summary>
        /// Static so other code can reach the database path. It stays null until this component's
        /// Start runs.
        /// </summary>
        public static string DB_ABS_FILEPATH = null;

        private ConnectionFactory mFactory = null;
        private ISQLiteConnection mSQLite = null;

        // Use this for initialization
        void Start()
        {
            InitAppSqlite();
        }

        /// <summary>
        /// 初始化游戏数据SQLite数据
        /// </summary>
        void InitAppSqlite()
        {
            // The file lives under persistentDataPath, which Unity keeps across app updates. The
            // Database folder has to exist before SQLite can create the file, hence DirCreate.
            DB_ABS_FILEPATH = string.Format("{0}/{1}", Application.persistentDataPath, "Database/LKKDorriRo.db");

            FileUtil.DirCreate(FileUtil.FilePersistentPath("Database"));
            LogUtil.Log("Application.dataPath =" + Application.dataPath);
            LogUtil.Log("Application.persistentDataPath =" + Application.persistentDataPath);
            LogUtil.Log("Application.temporaryCachePath =" + Application.temporaryCachePath);
            LogUtil.Log("DB_ABS_FILEPATH: " + DB_ABS_FILEPATH);

            // Creating a connection on a missing path makes the database file. The connection is
            // closed, not kept. An existing file is left as it is.
            if (!File.Exists(DB_ABS_FILEPATH))
            {
                mFactory = new ConnectionFactory();
                mSQLite = mFactory.Create(DB_ABS_FILEPATH);

                mSQLite.Dispose();
                mSQLite = null;
                mFactory = null;

                LogUtil.Log("NO: Create Database File!");
            }
            else
            {
                LogUtil.Log("YES: Have Old Database File!");
            }
        }

        private void OnDestroy()
        {
            mFactory = null;
            mSQLite = null;
            LogUtil.Log("OnDestroy : " + base.GetType().Name);
        }
    }
}
