// Stand-in for the smart tag API of Microsoft.VisualStudio.Language.Intellisense (gone from the served package); see README.
using System;
using System.Collections.ObjectModel;
using Microsoft.VisualStudio.Text.Tagging;

namespace Microsoft.VisualStudio.Language.Intellisense
{
    public enum SmartTagType
    {
        Factoid,
        Ephemeral
    }

    // An action offered by a smart tag; no WPF types (no icon), so it runs under Mono.
    public interface ISmartTagAction
    {
        string DisplayText { get; }
        bool IsEnabled { get; }
        void Invoke();
    }

    public class SmartTagActionSet
    {
        public SmartTagActionSet(ReadOnlyCollection<ISmartTagAction> actions)
        {
            Actions = actions ?? throw new ArgumentNullException(nameof(actions));
        }

        public ReadOnlyCollection<ISmartTagAction> Actions { get; }
    }

    public class SmartTag : ITag
    {
        public SmartTag(SmartTagType smartTagType, ReadOnlyCollection<SmartTagActionSet> actionSets)
        {
            SmartTagType = smartTagType;
            ActionSets = actionSets ?? throw new ArgumentNullException(nameof(actionSets));
        }

        public SmartTagType SmartTagType { get; }
        public ReadOnlyCollection<SmartTagActionSet> ActionSets { get; }
    }
}
