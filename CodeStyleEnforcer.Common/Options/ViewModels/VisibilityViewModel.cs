/*
 * Edits the allowed visibility of one code type as a set of flags, with one boolean property per
 * flag for binding. The constructor reads each boolean from the flags. After that, each setter
 * stores its boolean, sets or clears the matching flag and raises change notices for itself and
 * for AllowedVisibilitiesDescription, which spells the flags out as text.
 */
using System.Text;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Data;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels
{
	public class VisibilityViewModel : NotifyPropertyChanged
	{
		/// <summary>
		/// These mirror the flags in AllowedVisibility and stay in step with them, because the
		/// flags change only through ToggleVisibilityFlag, called from the matching setter.
		/// </summary>
		private bool m_Public;
		private bool m_Internal;
		private bool m_ProtectedInternal;
		private bool m_Protected;
		private bool m_Private;
		private bool m_IsExplicitRequired;

		public VisibilityViewModel(CodeTypes codeType, Visibility visibility)
		{
			CodeType = codeType;
			AllowedVisibility = visibility;
			m_Public = AllowedVisibility.HasFlag(Visibility.Public);
			m_Internal = AllowedVisibility.HasFlag(Visibility.Internal);
			m_ProtectedInternal = AllowedVisibility.HasFlag(Visibility.ProtectedInternal);
			m_Protected = AllowedVisibility.HasFlag(Visibility.Protected);
			m_Private = AllowedVisibility.HasFlag(Visibility.Private);
			m_IsExplicitRequired = AllowedVisibility.HasFlag(Visibility.Explicit);
		}

		/// <summary>
		/// Outside code can read the combined flags but can change them only through the boolean
		/// properties.
		/// </summary>
		public Visibility AllowedVisibility { get; private set; }

		public CodeTypes CodeType { get; set; }

		public bool Public
		{
			get
			{
				return m_Public;
			}
			set
			{
				// As in every setter below, assigning the current value returns early, so no flag
				// changes and no notice fires.
				if(m_Public == value)
				{
					return;
				}
				m_Public = value;
				ToggleVisibilityFlag(Visibility.Public, m_Public);
				FirePropertyChanged(() => Public);
				FirePropertyChanged(() => AllowedVisibilitiesDescription);
			}
		}

		public bool Internal
		{
			get
			{
				return m_Internal;
			}
			set
			{
				if(m_Internal == value)
				{
					return;
				}
				m_Internal = value;
				ToggleVisibilityFlag(Visibility.Internal, m_Internal);
				FirePropertyChanged(() => Internal);
				FirePropertyChanged(() => AllowedVisibilitiesDescription);
			}
		}

		public bool ProtectedInternal
		{
			get
			{
				return m_ProtectedInternal;
			}
			set
			{
				if(m_ProtectedInternal == value)
				{
					return;
				}
				m_ProtectedInternal = value;
				ToggleVisibilityFlag(Visibility.ProtectedInternal, m_ProtectedInternal);
				FirePropertyChanged(() => ProtectedInternal);
				FirePropertyChanged(() => AllowedVisibilitiesDescription);
			}
		}

		public bool Protected
		{
			get
			{
				return m_Protected;
			}
			set
			{
				if(m_Protected == value)
				{
					return;
				}
				m_Protected = value;
				ToggleVisibilityFlag(Visibility.Protected, m_Protected);
				FirePropertyChanged(() => Protected);
				FirePropertyChanged(() => AllowedVisibilitiesDescription);
			}
		}

		public bool Private
		{
			get
			{
				return m_Private;
			}
			set
			{
				if(m_Private == value)
				{
					return;
				}
				m_Private = value;
				ToggleVisibilityFlag(Visibility.Private, m_Private);
				FirePropertyChanged(() => Private);
				FirePropertyChanged(() => AllowedVisibilitiesDescription);
			}
		}

		public bool IsExplicitRequired
		{
			get
			{
				return m_IsExplicitRequired;
			}
			set
			{
				if(m_IsExplicitRequired == value)
				{
					return;
				}
				m_IsExplicitRequired = value;
				ToggleVisibilityFlag(Visibility.Explicit, m_IsExplicitRequired);
				FirePropertyChanged(() => IsExplicitRequired);
				FirePropertyChanged(() => AllowedVisibilitiesDescription);
			}
		}

		public string AllowedVisibilitiesDescription
		{
			get
			{
				// Special cases come first: no flags gives "none", and having every flag in
				// Visibility.All gives "any" instead of a list.
				if(AllowedVisibility == Visibility.None)
				{
					return "none";
				}
				if(AllowedVisibility.HasFlag(Visibility.All))
				{
					return "any";
				}
				// Otherwise the set flags are listed in a fixed order, e.g. Public and Private
				// give "public, private"; IsExplicitRequired never adds text.
				var description = new StringBuilder();
				if(Public)
				{
					AppendVisibility(description, "public");
				}
				if(Internal)
				{
					AppendVisibility(description, "internal");
				}
				if(ProtectedInternal)
				{
					AppendVisibility(description, "protected internal");
				}
				if(Protected)
				{
					AppendVisibility(description, "protected");
				}
				if(Private)
				{
					AppendVisibility(description, "private");
				}
				return description.ToString();
			}
		}

		private static void AppendVisibility(StringBuilder description, string visibility)
		{
			// The separator goes only before the second and later entries, so there is no leading
			// comma.
			if(description.Length > 0)
			{
				description.Append(", ");
			}
			description.Append(visibility);
		}

		private void ToggleVisibilityFlag(Visibility visibility, bool flag)
		{
			if(flag)
			{
				// Setting uses OR and clearing uses AND NOT, so other flags are kept: clearing
				// Private from Public|Private leaves Public.
				AllowedVisibility |= visibility;
			}
			else
			{
				AllowedVisibility = AllowedVisibility & ~visibility;
			}
		}
	}
}
