/*
 * A rule violation that pairs a source range with a rule kind and an optional description. Each
 * ICodeRuleViolation member is implemented explicitly and only forwards to a protected virtual
 * member, so subclasses change behaviour by overriding those. The base offers no auto-correction
 * and no smart tag actions, and its tooltip is the description.
 */
using System.Collections.ObjectModel;

using CodeStyleEnforcer.Attributes;

using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.StructuralParser;

using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
	public class CodeStyleViolation : ICodeRuleViolation
	{
		private string m_Description;
		private SourceRange m_Range;
		private Rules m_RuleType;

		public CodeStyleViolation(SourceRange range, Rules ruleType)
		{
			m_Range = range;
			m_RuleType = ruleType;
		}

		/// <summary>
		/// Chains to the two-argument constructor so the range and rule are stored before the
		/// description.
		/// </summary>
		public CodeStyleViolation(SourceRange range, Rules ruleType, string description) : this(range, ruleType)
		{
			m_Description = description;
		}

		#region Overriden Methods

		protected virtual string Description 
		{ 
			get { return m_Description; } 
			set { m_Description = value; } 
		}

		/// <summary>
		/// Follows Description, so a subclass that overrides only Description changes the tooltip
		/// too.
		/// </summary>
		protected virtual string Tooltip 
		{ 
			get { return Description; } 
		}

		protected virtual SourceRange Range 
		{ 
			get { return m_Range; } 
			set { m_Range = value; } 
		}

		protected virtual Rules RuleType 
		{ 
			get { return m_RuleType; } 
		}

		protected virtual bool IsAutoCorrectionSupported 
		{ 
			get { return false; } 
		}

		/// <summary>
		/// Returns null rather than an empty collection, so interface callers get null unless a
		/// subclass overrides this.
		/// </summary>
		protected virtual ReadOnlyCollection<ISmartTagAction> GetSmartTagActions(ITrackingSpan trackingSpan)
		{
			return null;
		}

		#endregion

		#region ICodeRuleViolation implementation

		string ICodeRuleViolation.Description { get { return Description; } set { Description = value; } }

		string ICodeRuleViolation.Tooltip { get { return Tooltip; } }

		SourceRange ICodeRuleViolation.Range { get { return Range; } set { Range = value; } }

		Rules ICodeRuleViolation.RuleType { get { return RuleType; } }

		bool ICodeRuleViolation.IsAutoCorrectionSupported { get { return IsAutoCorrectionSupported; } }

		ReadOnlyCollection<ISmartTagAction> ICodeRuleViolation.GetSmartTagActions(ITrackingSpan trackingSpan)
		{
			return GetSmartTagActions(trackingSpan);
		}
		#endregion
	}
}
