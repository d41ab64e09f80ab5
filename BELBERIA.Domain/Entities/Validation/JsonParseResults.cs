using System.Collections.Generic;

namespace BELBERIA.Domain.Entities.Validation
{
    /// <summary>
    /// The records read from a JSON reply that passed validation, with the reasons any record or
    /// the reply as a whole was refused.
    /// </summary>
    public class JsonParseResults<T>
    {
        public List<T> ParsedObjects { get; } = new List<T>();

        /// <summary>
        /// True when the reply itself carried an error list.
        /// </summary>
        public bool RootError { get; set; }

        public bool InvalidReturnCount { get; set; }

        public List<string> ParsingErrors { get; } = new List<string>();
    }
}
