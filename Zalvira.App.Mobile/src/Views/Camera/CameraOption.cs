namespace Zalvira.App.Mobile.Views.Camera
{
    /// <summary>
    /// Which camera a CameraPreview shows.
    /// </summary>
    public enum CameraOption
    {
        Rear,
        Front
    }
}
