// Stands in for ZXing.Net.Mobile.Forms' ZXingScannerPage (the phone's camera scanner): there is no
// camera here, so the scan is the one the tester gives; the host delivers it by calling
// RaiseScanResult on the open page, as the camera view does on the phone. Results come only while
// the page is scanning (from its creation or appearance until IsScanning is cleared or it disappears).
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        public ZXingScannerPage(MobileBarcodeScanningOptions options = null)
        {
            Content = new Label { Text = "Hold camera up to barcode" };
            IsScanning = true;
        }

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }

        public void RaiseScanResult(Result result)
        {
            if (IsScanning)
                OnScanResult?.Invoke(result);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            IsScanning = false;
        }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public bool? TryHarder { get; set; }
    }
}
