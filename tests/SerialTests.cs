using System.Linq;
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
}
