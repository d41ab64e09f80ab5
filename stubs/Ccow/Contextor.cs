// Stand-in for the CCOW context manager's COM type library (VERGENCECONTEXTORLib): the coclass
// interfaces ContextItem, ContextItemCollection and ContextorParticipant, and IContextor, the part of
// the contextor control that names no type of the program. The project's own code, written from
// the callers (ClinSchd.Infrastructure's CCOWBase and CCOWRPCBrokerConnection). Nothing in the
// program creates a context manager, so these are plain interfaces with no COM attributes.
//
// Layout: ClinSchd.Infrastructure already declares, in this same namespace, UserResponse, the three
// _IContextChangesSink_*EventHandler delegates and IContextItemCollection, and it references this
// assembly; this assembly cannot reference it back. So the members of the contextor control that
// name those types (EndContextChange and the Pending/Committed/Canceled events) cannot be declared
// here. ClinSchd.Infrastructure declares the ContextorControl interface itself, deriving from
// IContextor and adding those members.
using System.Collections;

namespace VERGENCECONTEXTORLib
{
    /// <summary>One context item: a name such as "patient.id.mrn.dfn_500" and its value.</summary>
    public interface ContextItem
    {
        string Name { get; set; }

        string Value { get; set; }
    }

    /// <summary>A set of context items, enumerable as ContextItem.</summary>
    public interface ContextItemCollection : IEnumerable
    {
        void Add(ContextItem aContextItem);

        /// <summary>The item whose name is the key, or null when the collection has none.</summary>
        ContextItem Present(object key);
    }

    /// <summary>A participant of the common context; no member is used.</summary>
    public interface ContextorParticipant
    {
    }

    /// <summary>
    /// The members of the contextor control that name no type of the program: join the common
    /// context, start a change, read the current context, answer a survey.
    /// </summary>
    public interface IContextor
    {
        void Run(string applicationName, string passcode, bool survey, string notificationFilter);

        void StartContextChange();

        ContextItemCollection CurrentContext { get; }

        void SetSurveyResponse(string reply);
    }
}
