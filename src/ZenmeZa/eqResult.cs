/*
 * Holds one equipment result: a data object plus string fields that each start empty rather than
 * null.
 */
using System;

namespace ZenmeZa
{
    public class eqResult
    {
        public object Data;
        public String ProviderName = String.Empty;
        public String FileName = String.Empty;
        public String DataType = String.Empty;
        public String requisitionid = String.Empty;
    }
}
