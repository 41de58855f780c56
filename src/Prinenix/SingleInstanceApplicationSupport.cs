/*
 * Supports running a single application instance through two independent checks. CreateMutex
 * builds a native security descriptor whose one entry names the world SID, creates a named kernel
 * mutex with it, and wraps any handle it gets in a managed Mutex. It also reports through
 * isExisted whether the last Win32 error after creation was 183.
 * GetRunningProcesses_BySameInstance finds other processes whose executable file name matches this
 * application's assembly. It can narrow that list to processes whose assembly GuidAttribute
 * matches. Callers can use either result, or both, to decide whether another instance is already
 * running.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;

namespace Prinenix
{
    internal sealed partial class SingleInstanceApplicationSupport
    {
        public static void CreateMutex(string name, out Mutex mutex, out bool isExisted)
        {
            // Defaults to the Local prefix, so the mutex is visible only within the current
            // logon session.
            SingleInstanceApplicationSupport.CreateMutex(MutexPrefix.Local, name, out mutex, out isExisted);
        }

        public static void CreateMutex(MutexPrefix prefix, string name, out Mutex mutex, out bool isExisted)
        {
            // Stays zero when the OS major version is below 5 or building the descriptor fails,
            // and the method then returns a null mutex.
            IntPtr mutexHandle = IntPtr.Zero;
            if (Environment.OSVersion.Version.Major >= 5)
            {
                ACL acl = default(ACL);
                IntPtr sid = IntPtr.Zero;
                IntPtr aclPtr = IntPtr.Zero;
                IntPtr attributesPtr = IntPtr.Zero;
                try
                {
                    SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                    byte[] sidBytes = new byte[securityIdentifier.BinaryLength];
                    securityIdentifier.GetBinaryForm(sidBytes, 0);
                    // The SID bytes and the ACL are copied into unmanaged memory because the
                    // native security attributes hold pointers to them rather than managed
                    // objects.
                    sid = Marshal.AllocHGlobal(sidBytes.Length);
                    Marshal.Copy(sidBytes, 0, sid, sidBytes.Length);
                    acl.Revision = 2;
                    acl.Sbz1 = 0;
                    acl.Length = 28;
                    acl.Sbz2 = 0;
                    acl.EntryCount = 1;
                    SecurityAttributes securityAttributes = new SecurityAttributes(SecurityAttributes.CreateAllAccessRightsSID());
                    securityAttributes.SetSID(sid);
                    securityAttributes.SetACL(ref acl);
                    int aclSize = Marshal.SizeOf(typeof(ACL));
                    aclPtr = Marshal.AllocHGlobal(aclSize);
                    Marshal.StructureToPtr(acl, aclPtr, false);
                    securityAttributes.SetACL(aclPtr);
                    int attributesSize = Marshal.SizeOf(securityAttributes);
                    attributesPtr = Marshal.AllocHGlobal(attributesSize);
                    Marshal.StructureToPtr(securityAttributes, attributesPtr, false);
                    // The kernel name is the prefix's namespace, a backslash and name, e.g. Local
                    // and "App" give "Local\App"; Default gives "App" alone.
                    mutexHandle = CreateMutex(attributesPtr, false, prefix == MutexPrefix.Default ? name : prefix.ToString() + "\\" + name);
                }
                catch
                {
                    // An exception anywhere in building the descriptor or calling CreateMutex is
                    // swallowed, so the caller sees only a null mutex.
                    mutexHandle = IntPtr.Zero;
                }
                finally
                {
                    // Each pointer starts at zero, so only the buffers that were actually
                    // allocated are freed, whichever step failed.
                    if (sid != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(sid);
                    }
                    if (aclPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(aclPtr);
                    }
                    if (attributesPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(attributesPtr);
                    }
                }
            }
            // The error is read before the managed Mutex is constructed, so later calls cannot
            // replace the value that isExisted depends on.
            int lastError = Marshal.GetLastWin32Error();
            if (mutexHandle == IntPtr.Zero)
            {
                mutex = null;
            }
            else
            {
                mutex = new Mutex(false);
                // ownsHandle is true, so disposing the returned Mutex closes the native handle.
                mutex.SafeWaitHandle = new SafeWaitHandle(mutexHandle, true);
            }
            // isExisted is derived only from the last error value and is computed even when mutex
            // is null.
            isExisted = (lastError == 183);
        }

        // Not inlined, so that GetCallingAssembly below sees this method's caller.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Process[] GetRunningProcesses_BySameInstance(bool checkAssemblyGuid = true)
        {
            try
            {
                string processName = "";
                Guid? guid = null;
                // Falls back to the calling assembly when there is no entry assembly, which is why
                // the method must not be inlined.
                Assembly assembly = Assembly.GetEntryAssembly() == null ? Assembly.GetCallingAssembly() : Assembly.GetEntryAssembly();
                // Process names carry no extension, e.g. a location ending in Foo.exe gives "Foo",
                // which is the form GetProcessesByName expects.
                processName = Path.GetFileNameWithoutExtension(assembly.Location);
                if (checkAssemblyGuid)
                {
                    guid = SingleInstanceApplicationSupport.GetProcessGuid(assembly);
                }
                Process currentProcess = Process.GetCurrentProcess();
                if (checkAssemblyGuid)
                {
                    // Other processes with the same file name count only if their assembly GUID
                    // matches; the current process is excluded.
                    // A process whose main module cannot be read is left out, not the whole list.
                    return Array.FindAll(Process.GetProcessesByName(processName), (Process p) =>
                    {
                        try
                        {
                            // LoadFrom loads the other process's executable into this domain just
                            // to read its GuidAttribute. Two assemblies without the attribute both
                            // give Guid.Empty and so count as matching.
                            return p.Id != currentProcess.Id && SingleInstanceApplicationSupport.GetProcessGuid(Assembly.LoadFrom(p.MainModule.FileName)).ToString() == guid.ToString();
                        }
                        catch
                        {
                            return false;
                        }
                    });
                }
                // Without the GUID check, the current process is included in the result.
                return Process.GetProcessesByName(processName);
            }
            catch
            {
            }
            // Any other failure, such as reading the entry assembly, returns null instead of an
            // array.
            return null;
        }

        private static Guid GetProcessGuid(Assembly assembly)
        {
            GuidAttribute guidAttribute = Attribute.GetCustomAttribute(assembly, typeof(GuidAttribute)) as GuidAttribute;
            // A missing attribute yields Guid.Empty. A malformed attribute value makes the Guid
            // constructor throw, and the caller's catch handles it.
            return (guidAttribute != null) ? new Guid(guidAttribute.Value) : Guid.Empty;
        }
    }
}
