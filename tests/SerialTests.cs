using System;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class SerialTests
{
    // B1 start path: device registration fails here and is reported in the label; COM1 is absent,
    // which the window's text box shows.
    [Fact]
    public void BarcodeWindowReportsRegistrationAndMissingCom1()
    {
        using (var form = new TelreLix.BarcodeReaderForm())
        {
            Assert.Equal("COM1 not found", form.Controls.OfType<TextBox>().Single().Text);
            Assert.NotEmpty(form.Controls.OfType<Label>().Single().Text);
        }
    }

    // Both barcode windows open their default port in the constructor (here Mono's /dev/ttyS0):
    // startSystem then keeps that open port, and a device removal that leaves no COM1 closes it.
    [Fact]
    public void BarcodeWindowsKeepTheOpenPortInStartSystemAndCloseItOnRemoval()
    {
        foreach (var form in new Form[] { new TelreLix.BarcodeReaderForm(), new TelreLix.Form1() })
            using (form)
            {
                var port = (SerialPort)form.GetType().GetField("serialPort1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                bool wasOpen = port.IsOpen;
                form.GetType().GetMethod("startSystem").Invoke(form, null);
                Assert.Equal(wasOpen, port.IsOpen);
                // WM_DEVICECHANGE with DBT_DEVICEREMOVECOMPLETE, as the window procedure receives it
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { Message.Create(form.Handle, 0x0219, (IntPtr)0x8004, IntPtr.Zero) });
                Assert.Equal("Barcode Reader removed", form.Controls.OfType<TextBox>().Single().Text);
                Assert.False(port.IsOpen);
            }
    }
}
