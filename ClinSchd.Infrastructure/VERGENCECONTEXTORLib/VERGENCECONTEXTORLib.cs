/*
 * Declares managed views of COM types from a context-manager type library, so .NET code can call
 * the library's item collection and handle its change notifications. Each attribute maps a member
 * to its COM counterpart by GUID or dispatch ID, and the COM interop layer supplies the method
 * bodies. TypeIdentifier marks these as embedded interop types, which the runtime matches to the
 * library's own definitions by identifier rather than by assembly.
 */
namespace VERGENCECONTEXTORLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport with this GUID lets the runtime cast a COM object to this interface by querying
    /// for that interface ID.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("AC4C0271-615A-11D3-84B5-0000861FDD4F")]
    [System.Reflection.DefaultMemberAttribute("Item")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IContextItemCollection : System.Collections.IEnumerable {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void Add([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ContextItem aContextItem);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ContextItem Present([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object key);
        
        /// <summary>
        /// Dispatch ID -4 is the standard COM enumerator ID; the custom marshaler wraps the
        /// returned IEnumVARIANT so foreach works over the collection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Dispatch ID 0 is the COM default member, which matches the DefaultMember attribute
        /// naming Item.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ContextItem Item([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object key);
    }
    
    [System.Runtime.InteropServices.GuidAttribute("D2579684-7831-11D3-872D-0060B0B5E137")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("30afbabd-5fd3-11d3-8727-0060b0b5e137", "VERGENCECONTEXTORLib.UserResponse")]
    public enum UserResponse {
        
        /// <summary>
        /// These values must stay 1, 2 and 3 to match the integers the COM library uses.
        /// </summary>
        UrCommit = 1,
        
        UrCancel = 2,
        
        UrBreak = 3,
    }
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("30afbabd-5fd3-11d3-8727-0060b0b5e137", "VERGENCECONTEXTORLib._IContextChangesSink_PendingEventHandler")]
    public delegate void _IContextChangesSink_PendingEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object aContextItemCollection);
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("30afbabd-5fd3-11d3-8727-0060b0b5e137", "VERGENCECONTEXTORLib._IContextChangesSink_CommittedEventHandler")]
    public delegate void _IContextChangesSink_CommittedEventHandler();
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("30afbabd-5fd3-11d3-8727-0060b0b5e137", "VERGENCECONTEXTORLib._IContextChangesSink_CanceledEventHandler")]
    public delegate void _IContextChangesSink_CanceledEventHandler();
}
