/*
 * Parses a sample C# source through a TestSolution and checks the code type that
 * CodeTypeFactory.GetCodeType gives each kind of element in it. Named elements are looked up
 * through a name-to-code-type dictionary built from a walk over all elements. The constructor,
 * destructor and operators are looked for by code type among the Shape class's direct child nodes.
 * A last check covers the descriptions of a fresh CodeTypeInfoList.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.CodeRush.StructuralParser;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Xunit;

namespace CodeStyleEnforcer.Tests
{
    public class CodeTypeTests
    {
        /// <summary>
        /// The sample holds one example of each element kind the test asserts on. ParseException
        /// derives from Exception directly and DeepException only through ParseException. OnChanged
        /// has the (object, EventArgs) handler shape, while Changed2 takes a string as its second
        /// parameter.
        /// </summary>
        private const string Code = @"using System;

namespace Sample
{
    public delegate void Notify(string message);

    public enum Color { Red }

    public interface IShape { }

    public struct Point { }

    public class ParseException : Exception { }

    public class DeepException : ParseException { }

    public class MarkAttribute : Attribute { }

    public class Shape : IShape
    {
        private int m_Count;
        private const int Limit = 3;
        private readonly int m_Size;
        public readonly int Width;
        public event EventHandler Changed;
        public int Area { get; set; }
        public int this[int index] { get { return index; } }

        public Shape() { }
        ~Shape() { }

        public void Draw(int times)
        {
            int drawn = times;
        }

        private void OnChanged(object sender, EventArgs e) { }
        private void Changed2(object sender, string e) { }

        public static Shape operator +(Shape first, Shape second) { return first; }
        public static implicit operator int(Shape shape) { return 0; }
        public static explicit operator Shape(int size) { return null; }
    }
}";

        [Fact]
        public void EveryElementOfASolutionGetsItsCodeType()
        {
            using (TestSolution solution = new TestSolution("Shape.cs", Code))
            {
                // ToDictionary throws on a duplicate key, so grouping by name first keeps one
                // entry per name, taken from the first element met with that name.
                Dictionary<string, CodeTypes> codeTypes = TestSolution.AllElements(solution.SourceFile("Shape.cs"))
                    .GroupBy(element => element.Name)
                    .ToDictionary(group => group.Key, group => CodeTypeFactory.GetCodeType(group.First()));

                // A namespace is expected to map to None rather than to a code type of its own.
                Assert.Equal(CodeTypes.None, codeTypes["Sample"]);
                Assert.Equal(CodeTypes.Delegate, codeTypes["Notify"]);
                // The parameter of the delegate Notify is expected to count as a Parameter, not
                // only method parameters.
                Assert.Equal(CodeTypes.Parameter, codeTypes["message"]);
                Assert.Equal(CodeTypes.Enumeration, codeTypes["Color"]);
                Assert.Equal(CodeTypes.EnumerationValue, codeTypes["Red"]);
                Assert.Equal(CodeTypes.Interface, codeTypes["IShape"]);
                Assert.Equal(CodeTypes.Structure, codeTypes["Point"]);
                Assert.Equal(CodeTypes.Exception, codeTypes["ParseException"]);
                // DeepException reaches Exception only through ParseException, so this expects the
                // base chain to be followed past the first level.
                Assert.Equal(CodeTypes.Exception, codeTypes["DeepException"]);
                Assert.Equal(CodeTypes.Attribute, codeTypes["MarkAttribute"]);
                Assert.Equal(CodeTypes.Class, codeTypes["Shape"]);
                Assert.Equal(CodeTypes.Field, codeTypes["m_Count"]);
                Assert.Equal(CodeTypes.ConstantField, codeTypes["Limit"]);
                // Readonly fields are split by visibility: private m_Size gives
                // PrivateReadonlyField and public Width below gives ReadonlyField.
                Assert.Equal(CodeTypes.PrivateReadonlyField, codeTypes["m_Size"]);
                Assert.Equal(CodeTypes.ReadonlyField, codeTypes["Width"]);
                Assert.Equal(CodeTypes.Event, codeTypes["Changed"]);
                Assert.Equal(CodeTypes.Property, codeTypes["Area"]);
                // The indexer is found under the name "this".
                Assert.Equal(CodeTypes.Indexer, codeTypes["this"]);
                Assert.Equal(CodeTypes.Method, codeTypes["Draw"]);
                // The local variable declared inside Draw is expected as Variable.
                Assert.Equal(CodeTypes.Variable, codeTypes["drawn"]);
                // OnChanged, with the (object, EventArgs) signature, counts as EventHandler, while
                // Changed2, with a string second parameter, stays a plain Method.
                Assert.Equal(CodeTypes.EventHandler, codeTypes["OnChanged"]);
                Assert.Equal(CodeTypes.Method, codeTypes["Changed2"]);

                // Searching Shape's child nodes by code type keeps these checks independent of the
                // names the parser gives constructors, destructors and operators.
                List<LanguageElement> shapeMembers = TestSolution.Element(solution.SourceFile("Shape.cs"), "Shape").Nodes.Cast<LanguageElement>().ToList();
                Assert.Contains(shapeMembers, element => CodeTypeFactory.GetCodeType(element) == CodeTypes.Constructor);
                Assert.Contains(shapeMembers, element => CodeTypeFactory.GetCodeType(element) == CodeTypes.Destructor);
                Assert.Contains(shapeMembers, element => CodeTypeFactory.GetCodeType(element) == CodeTypes.OperatorOverload);
                Assert.Contains(shapeMembers, element => CodeTypeFactory.GetCodeType(element) == CodeTypes.ImplicitCastOperator);
                Assert.Contains(shapeMembers, element => CodeTypeFactory.GetCodeType(element) == CodeTypes.ExplicitCastOperator);
                // No entry of a newly built CodeTypeInfoList may have an empty Description.
                Assert.DoesNotContain(new CodeTypeInfoList(), codeTypeInfo => codeTypeInfo.Description == string.Empty);
            }
        }
    }
}
