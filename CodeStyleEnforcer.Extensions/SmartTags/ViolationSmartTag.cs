/*
 * Declares a factoid smart tag that carries the action sets it is given and adds nothing else to
 * SmartTag.
 */
using System.Collections.ObjectModel;
using Microsoft.VisualStudio.Language.Intellisense;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.SmartTags
{
    class ViolationSmartTag : SmartTag
    {
        internal ViolationSmartTag(ReadOnlyCollection<SmartTagActionSet> actionSets)
            : base(SmartTagType.Factoid, actionSets)
        { }
    }

}
