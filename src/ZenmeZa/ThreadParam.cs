/*
 * Carries values to a started thread. Run raises onInit with the object itself as sender and does
 * nothing when no handler is attached; ID starts as Guid.Empty.
 */
using System;

namespace ZenmeZa
{
    public class ThreadParam
    {
        public event EventHandler onInit;

        public string param1;
        public int param2;
        public DateTime param3;

        public void Run()
        {
            if(onInit!=null)
                onInit(this,null);
        }

        public Guid ID = Guid.Empty;
    }
}
