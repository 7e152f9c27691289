/*
 * Creates an EOBR device object at run time by loading the named assembly and instantiating the
 * named type through its parameterless constructor.
 */
using System;
using System.Reflection;
using QUADETOR.EOBR;

namespace QUADETOR.UI.Controller.Utility
{
    abstract internal class ClassFactory
    {
        public static IEobrDevice CreateEobrDeviceInterface(string assemblyName, string typeName)
        {
            Assembly    asm  = null;
            Type        type = null;
            IEobrDevice retval = null;
            try
            {
                asm = Assembly.Load(assemblyName);
                type = asm.GetType(typeName, true);
                object obj = Activator.CreateInstance(type);

                retval = (IEobrDevice)obj;
            }
            catch (Exception e)
            {
                // Any failure surfaces as one ApplicationException holding the cause, such as a
                // missing type (GetType is told to throw) or a failed cast to IEobrDevice.
                throw new ApplicationException("Error creating EOBR Device Interface.", e);
            }
            
            return retval;
        }
    }
}
