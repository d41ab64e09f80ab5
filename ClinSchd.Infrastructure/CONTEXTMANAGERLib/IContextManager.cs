/*
 * Declares a managed view of an existing COM interface, found by the Guid attribute, so the
 * runtime can reach the COM object through interop.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CONTEXTMANAGERLib
{
    // Specifies the custom interface identifier that is associated
    // with an interface. 
    [ComImport(), Guid("41126C5E-A069-11D0-808F-00A0240943E4")]
    public interface IContextManager
    {

        /// <summary>
        /// A read-only property whose getter result is marshaled as a 32-bit signed integer.
        /// </summary>
        [DispId(0x60020000)]
        int MostRecentContextCoupon
        {
            [return: MarshalAs(UnmanagedType.I4)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0x60020000)]
            get;
        }


        /// <summary>
        /// The coupon is passed in by value only, and nothing is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x60020002)]
        void LeaveCommonContext([In] int participantCoupon);
    }
}
