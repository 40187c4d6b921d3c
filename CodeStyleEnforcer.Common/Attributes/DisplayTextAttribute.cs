/*
 * Attaches display text and a visibility flag to a field: the text-only constructor makes the
 * field visible, and the flag-only constructor leaves the text empty.
 */
using System;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Attributes
{
  [AttributeUsage(AttributeTargets.Field)]
  public class DisplayTextAttribute : Attribute
  {
    public DisplayTextAttribute(string value) : this(value, true)
    {
    }

    public DisplayTextAttribute(bool isVisible) : this(string.Empty, isVisible)
    {
    }

    public DisplayTextAttribute(string value, bool isVisible)
    {
      this.Value = value;
      this.IsVisible = isVisible;
    }

    public string Value { get; private set; }

    public bool IsVisible { get; private set; }
  }
}
