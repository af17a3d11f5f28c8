// Stand-in for the phone (not a device): the UnityPlayer class's current activity, answering the
// calls the game makes on it. The photo album is a folder named Album beside the persistent data
// folder; a share is reported on standard output.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The activity: getAndroidOsVersion, copyToPhotoAlbum(path, name) and shareImage(path).
    /// </summary>
    public class AndroidJavaObject
    {
        /// <summary>
        /// The phone's Android API level, set by the host.
        /// </summary>
        public static int ApiLevel = 30;

        public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);

        private static object Invoke(string method, object[] args)
        {
            switch (method)
            {
                case "getAndroidOsVersion":
                    return ApiLevel;
                case "copyToPhotoAlbum":
                    string album = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Application.persistentDataPath).TrimEnd('/')), "Album");
                    Directory.CreateDirectory(album);
                    File.Copy((string)args[0], Path.Combine(album, (string)args[1]), true);
                    Debug.Log("album: " + args[1]);
                    return true;
                case "shareImage":
                    Debug.Log("shared: " + args[0]);
                    return null;
            }
            throw new InvalidOperationException("the activity has no method " + method);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject, IDisposable
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className != "com.unity3d.player.UnityPlayer" || fieldName != "currentActivity")
            {
                throw new InvalidOperationException($"no static {fieldName} on {className}");
            }
            return (T)(object)new AndroidJavaObject();
        }

        public void Dispose()
        {
        }
    }
}
