/*
 * Abstracts microphone permission: checking it, requesting it with a result callback, and showing
 * the user instructions.
 */
namespace App4.Core
{
    public delegate void PremissionRequestHandler(bool permissionGranted);

    public interface IApp4Interface
    {
        bool HasMicriphonePermission();
        void RequestMicrophonePermission(PremissionRequestHandler onResult);
        void PresentMicrophonePermissionInstructions();

    }
}
