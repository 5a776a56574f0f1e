using System.ServiceModel;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Configuration.Install;
using NordeTra;
using ZenmeZa;
using System.Xml.Serialization;
using RALNOVOBase;
using System.ServiceModel.Web;
using System.Runtime.Serialization.Json;

namespace NordeTra {
}
