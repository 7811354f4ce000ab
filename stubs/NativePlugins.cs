// Stand-in for the native game services plug-in (VoxelBusters.NativePlugins). No sign-in service is
// reached: the local player signs in while services are available, and gets an error while they aren't.
using System;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static readonly GameServices GameServices = new GameServices();
    }

    public class GameServices
    {
        /// <summary>Set by the host or a test.</summary>
        public bool Available = true;

        public readonly LocalUser LocalUser = new LocalUser();

        public bool IsAvailable()
        {
            return Available;
        }
    }

    public class LocalUser
    {
        public void Authenticate(Action<bool, string> onCompletion)
        {
            if (NPBinding.GameServices.IsAvailable()) onCompletion(true, null);
            else onCompletion(false, "game services are not available");
        }

        public override string ToString()
        {
            return "[LocalUser: Name=" + Environment.UserName + "]";
        }
    }
}
