// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: the game's Java side on the
// phone, as far as it answers here. Its notices show their text (the log); the camera is granted;
// the photo library only where the phone's photo folder that a saved photo is copied to exists.
// Any other call does nothing, a call for another value answers its default, a static field is a
// blank object.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // Where TestScript copies a saved photo to.
        const string PhotoFolder = "/storage/emulated/0/DCIM";

        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "SavePhotoNotify" || methodName == "SavePhotoNotifyCustomTime" || methodName == "ConfirmNotify")
                Debug.Log(methodName + ": " + string.Join(" | ", args));
        }

        // getCameraAccess: 3 is granted; getPhotoLibraryAccess: 0 is granted, -1 refused.
        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "getCameraAccess") return (T)(object)3;
            if (methodName == "getPhotoLibraryAccess") return (T)(object)(Directory.Exists(PhotoFolder) ? 0 : -1);
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(fieldName);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
