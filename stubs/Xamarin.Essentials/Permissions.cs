// Stands in for Xamarin.Essentials Permissions (the phone's permission prompts): on this machine
// every permission the app asks for is granted.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePlatformPermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePlatformPermission, new() =>
            new TPermission().RequestAsync();

        public class BasePlatformPermission
        {
            /// <summary>
            /// The status here is always Granted and no prompt is shown, unlike Xamarin.Essentials,
            /// which reports and requests the operating system's actual permission.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => CheckStatusAsync();
        }

        public class Camera : BasePlatformPermission { }

        public class StorageRead : BasePlatformPermission { }

        public class StorageWrite : BasePlatformPermission { }
    }
}
