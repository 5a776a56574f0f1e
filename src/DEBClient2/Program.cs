/*
 * Runs a console command loop that drives ClientLogic. It prints every log entry, configures the
 * connection (overriding the host after ConnectionConfig), wires the handlers, and then reads
 * commands until 'exit'. 'subscribe' collects credentials, builds the default subscription and
 * connects; the connection handler in ClientLogic then completes the subscription. Other commands
 * change the host or filter, report events, print status, unsubscribe, or start and stop copies of
 * a test client. Unrecognized commands are ignored and the prompt repeats.
 */
using System;
using System.Text;
using DEBClientLib2;
using DEBCommon2;

namespace DEBClient2
{
    class Program
    {

		static void Main(string[] args)
		{
			bool exitJob = false;
			// Attached to the log singleton before the connector is created, so the connector's
			// constructor message is printed too.
			Log.Instance.OnEntryAdded += new LogEntryEventHandler(Instance_OnEntryAdded);
			ClientLogic CL = new ClientLogic();
			// False makes a login used elsewhere end this process.
			CL.ReconnectScenario = false;
			CL.ConnectionConfig();
			CL.SetIPAddress("172.17.2.2");
			CL.SetIPPort("8282");
     
			CL.SignUpForEvents();
			while (exitJob == false)
			{
				string input;
				Console.Write("Command >> ");
				input = Console.ReadLine();

				switch (input)
				{
				// Accepts 'host' or 'host:port'. Empty input keeps the current values, and input
				// with more than one colon changes nothing. New values apply at the next connect.
				case "ip":
					Console.Write("IP Settings >> [{0}] ", CL.IPSettings);
					string ip_path = Console.ReadLine();
					if(ip_path.Length>0)
					{
						string[] toks = ip_path.Split(':');
						if(toks.Length == 1)
						{
							CL.SetIPAddress(toks[0]);
						}
						else
							if(toks.Length == 2)
						{
							CL.SetIPAddress(toks[0]);
							CL.SetIPPort(toks[1]);
						}
					}
					Console.Write("IP Settings = [{0}] ", CL.IPSettings);
					break;
				case "filter":
					Console.Write("Customer ID >> [{0}] ", CL.FilterCustomer);
					string filter = Console.ReadLine();
					// Takes effect only when the next 'subscribe' rebuilds the subscription.
					if(filter.Length >0) CL.FilterCustomer = filter;
					break;
				case "subscribe":
					Console.Write("Customer ID >> ");
					CL.SetCustomerID(Console.ReadLine());

					Console.Write("Username >> ");
					CL.SetUsername(Console.ReadLine());

					Console.Write("Password >> ");
					CL.SetPassword(Console.ReadLine());

					Console.Write("Service name >> ");
					CL.SetServiceName(Console.ReadLine());

						
					// Appends to the window title, so repeated subscribes keep lengthening it.
					Console.Title += " :: customerId " + CL.GetCustomerID() + ", username " + CL.GetUsername() + ", serviceName " + CL.GetServiceName();
						
					// The subscription must exist before CreateProxy, because a successful connect
					// immediately triggers Subscribe.
					CL.DefaultEvents();
					CL.CreateProxy();
					break;
				case "unsubscribe":
					CL.SafeUnsubscribe();
					break;
				case "report":
					Console.Write("Type >> ");
					string type = Console.ReadLine();

					Console.Write("Data >> ");
					string data = Console.ReadLine();

					CL.ReportEvent(type, data);
					break;
				case "reportbyte":
					Console.Write("Type >> ");
					string typeBytes = Console.ReadLine();

					Console.Write("Data >> ");
					string dataBytes = Console.ReadLine();

					CL.ReportEventBytes(typeBytes, Encoding.ASCII.GetBytes(dataBytes));
					break;
				case "status":
					// Null means the status call failed for any reason, because the connector maps
					// every exception to null.
					DEBCommon2.StatusInfo info = CL.GetStatusInfo();
					if(info != null)
					{
						foreach(DEBCommon2.CustomerInfo ci in info.CustomerInfo)
						{
							int count = 0;
							Console.WriteLine("CustomerId: {0}\n\tServices",ci.customerId);
							foreach(string n in ci.serviceNames)
							{
								Console.WriteLine("\t-> {0}",n);
								count++;
							}
							// A customer with no services prints no count line.
							if(count != 0) Console.WriteLine("\t-> Number of service={0}",count);
							Subscription sub = info.GetSubscription(ci.customerId);
							if(sub != null && sub.Subscriptions.Keys.Count != 0)
							{
								Console.WriteLine("\nSubscriptions");
								Console.WriteLine(sub.Print());
							}
						}
					}
					else
					{
						Console.WriteLine("You do not have access to this service!");
					}
						
					break;
				case "testclient":
					// Does nothing unless the client executable is present in the working
					// directory.
					if(System.IO.Directory.GetFiles(System.IO.Directory.GetCurrentDirectory(),"DEBCliPOC2.exe").Length != 1) break;
					Console.Write("Start number of clients >> ");
					try
					{
						int num = 0;
						// A number starts that many client processes, 300 ms apart. Any
						// non-numeric input, including an empty line, instead kills every running
						// process with that name. For example, '3' starts three and '' kills all.
						if(int.TryParse(Console.ReadLine(), out num))
						{
							for(int i=0;i<num;i++)
							{
								System.Diagnostics.Process prc = new System.Diagnostics.Process();
								prc.StartInfo = new System.Diagnostics.ProcessStartInfo();
								prc.StartInfo.FileName = "DEBCliPOC2.exe";						
								prc.Start();
								System.Threading.Thread.Sleep(300);
							}
						}
						else
						{
							System.Diagnostics.Process[] prcs = System.Diagnostics.Process.GetProcessesByName("DEBCliPOC2");
							Console.WriteLine("found {0}",prcs.Length);
							foreach(System.Diagnostics.Process prc in prcs)
							{
								prc.Kill();
							}
						}
					}
					catch(Exception ex)
					{
						Console.WriteLine("err.ex: {0}",ex.Message);
					}
					break;
				case "exit":
					exitJob = true;
					break;
				}
			}
		}

        static void Instance_OnEntryAdded(Log log, LogEntry entry)
        {
            Console.WriteLine(entry.Message);
        }
       
    }
}
