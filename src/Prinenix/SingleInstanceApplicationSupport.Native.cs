using System;
using System.Runtime.InteropServices;

namespace Prinenix
{
    internal sealed partial class SingleInstanceApplicationSupport
    {
        /// <summary>
        /// Win32 ACL header.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct ACL
        {
            public byte Revision;
            public byte Sbz1;
            public ushort Length;
            public ushort EntryCount;
            public ushort Sbz2;
        }

        /// <summary>
        /// Win32 SECURITY_ATTRIBUTES. The descriptor it points at carries the owner SID and the
        /// DACL; only Windows reads them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class SecurityAttributes
        {
            private int length;
            private IntPtr securityDescriptor;
            private int inheritHandle;

            // Offsets in an absolute SECURITY_DESCRIPTOR: Revision, Sbz1, Control, then the
            // Owner, Group, Sacl and Dacl pointers.
            private const int ControlOffset = 2;
            private static readonly int OwnerOffset = IntPtr.Size;
            private static readonly int DaclOffset = IntPtr.Size * 4;
            private const short DaclPresent = 4;

            public SecurityAttributes(IntPtr securityDescriptor)
            {
                length = Marshal.SizeOf(typeof(SecurityAttributes));
                this.securityDescriptor = securityDescriptor;
            }

            /// <summary>
            /// An empty descriptor of revision 1: with no DACL it grants everyone all access
            /// rights.
            /// </summary>
            public static IntPtr CreateAllAccessRightsSID()
            {
                int size = IntPtr.Size * 5;
                IntPtr descriptor = Marshal.AllocHGlobal(size);
                Marshal.Copy(new byte[size], 0, descriptor, size);
                Marshal.WriteByte(descriptor, 1);
                return descriptor;
            }

            public void SetSID(IntPtr sid)
            {
                Marshal.WriteIntPtr(securityDescriptor, OwnerOffset, sid);
            }

            /// <summary>
            /// Marks the descriptor as carrying a DACL; SetACL(IntPtr) says where it is.
            /// </summary>
            public void SetACL(ref ACL acl)
            {
                Marshal.WriteInt16(securityDescriptor, ControlOffset, DaclPresent);
            }

            public void SetACL(IntPtr acl)
            {
                Marshal.WriteIntPtr(securityDescriptor, DaclOffset, acl);
            }
        }

        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, string lpName);
    }
}
