namespace DEBClientLib2
{
    public class EventBusHostPoint
    {
        public string Scheme
        {
            get;
            set;
        }

        public string Machine
        {
            get;
            set;
        }

        public string Port
        {
            get;
            set;
        }

        public string Path
        {
            get;
            set;
        }

        public string Address
        {
            get
            {
                if(!string.IsNullOrEmpty(Scheme) && !string.IsNullOrEmpty(Machine) && !string.IsNullOrEmpty(Port) && !string.IsNullOrEmpty(Path))
                    return "" + this.Scheme + "://" + this.Machine + ":" + this.Port + "/" + this.Path;
                
                return null;
            }
        }
    }
}
