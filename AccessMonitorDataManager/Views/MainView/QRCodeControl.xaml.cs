namespace AccessMonitorDataManager.Views.MainView
{
    using System.IO;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using QRCoder;

    /// <summary>
    /// Shows QRData (the employee's active NFC code) as a QR image; no image while it is null.
    /// </summary>
    public partial class QRCodeControl
    {
        public static readonly DependencyProperty QRDataProperty =
            DependencyProperty.Register("QRData", typeof(int?), typeof(QRCodeControl), new PropertyMetadata(null, OnQRDataChanged));

        public QRCodeControl()
        {
            InitializeComponent();
        }

        public int? QRData
        {
            get => (int?)GetValue(QRDataProperty);
            set => SetValue(QRDataProperty, value);
        }

        private static void OnQRDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (QRCodeControl)d;
            var data = (int?)e.NewValue;

            control.QRImage.Source = data.HasValue ? CreateImage(data.Value.ToString()) : null;
        }

        private static BitmapImage CreateImage(string text)
        {
            byte[] png = PngByteQRCodeHelper.GetQRCode(text, QRCodeGenerator.ECCLevel.Q, 20);

            var image = new BitmapImage();
            using (var stream = new MemoryStream(png))
            {
                // OnLoad reads the whole stream now, so it can be closed here.
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }

            image.Freeze();
            return image;
        }
    }
}
