using System.Windows.Forms;
using NordeTra;


namespace ZenmeZa {
}
