/*
 * Frame source whose points come from six user-entered C# expressions in the variable t: x, y and
 * z coordinates plus red, green and blue values. PostLoadProcess wraps the expressions in
 * generated class source, compiles it in memory, creates an instance and binds its six methods to
 * delegates inside a CompiledEvaluator. GetFrame then samples those delegates across the requested
 * time span to build a ColorStrip. A failure anywhere in compiling or binding leaves the evaluator
 * null, and GetFrame then returns null. Changing an equation property does not recompile; only
 * PostLoadProcess does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Spaghetti.Effects;
using Spaghetti.Properties;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Reflection;
using System.Drawing;

namespace Spaghetti.Projects
{
    public class EquationSource : FrameSource
    {
        private string _XEquation;
        private string _YEquation;
        private string _ZEquation;
        private string _REquation;
        private string _GEquation;
        private string _BEquation;
        /// <summary>
        /// Null until PostLoadProcess succeeds; Clone hands the same instance to copies.
        /// </summary>
        private EquationEvaluator _EquationCalculator;

        /// <summary>
        /// Every equation starts empty, and an empty one becomes "(short)()" or "(byte)()" in the
        /// generated source, which is not valid C#.
        /// </summary>
        public EquationSource()
        {
            _XEquation = string.Empty;
            _YEquation = string.Empty;
            _ZEquation = string.Empty;
            _REquation = string.Empty;
            _GEquation = string.Empty;
            _BEquation = string.Empty;
        }

        #region Properties

        [XmlIgnore]
        public override int ImageIndex
        {
            // Fixed image index 9, kept out of the XML.
            get { return 9; }
        }

        public string XEquation
        {
            get { return _XEquation; }
            set { _XEquation = value; }
        }

        public string YEquation
        {
            get { return _YEquation; }
            set { _YEquation = value; }
        }

        public string ZEquation
        {
            get { return _ZEquation; }
            set { _ZEquation = value; }
        }

        public string REquation
        {
            get { return _REquation; }
            set { _REquation = value; }
        }

        public string GEquation
        {
            get { return _GEquation; }
            set { _GEquation = value; }
        }

        public string BEquation
        {
            get { return _BEquation; }
            set { _BEquation = value; }
        }

        #endregion

        public override FrameSource Clone()
        {
            // The copy shares this instance's compiled evaluator and project reference instead of
            // compiling its equations again.
            EquationSource es = new EquationSource
                                {
                                    XEquation = this._XEquation,
                                    YEquation = this._YEquation,
                                    ZEquation = this._ZEquation,
                                    REquation = this._REquation,
                                    GEquation = this.GEquation,
                                    BEquation = this._BEquation,
                                    _EquationCalculator = this._EquationCalculator,
                                    _project = this._project
                                };

            return es;
        }

        public override ColorStrip GetFrame(int animationTime, int duration)
        {
            // The span is cut into 400 equal steps. A duration of 800 gives steps of 2.0, sampling
            // t = animationTime, animationTime + 2, and so on. Rounding in the repeated double
            // addition can add one more sample. A zero or negative duration runs no iterations and
            // returns an empty strip.
            double frameDuration = duration / 400d;

            // Equations that did not compile draw nothing.
            if (_EquationCalculator == null)
                return null;

            List<ColoredPoint> points = new List<ColoredPoint>();

            for (double i = animationTime; i < animationTime + duration; i += frameDuration)
            {
                var x = _EquationCalculator.EvaluateX((double)i);
                var y = _EquationCalculator.EvaluateY((double)i);
                var z = _EquationCalculator.EvaluateZ((double)i);
                var r = _EquationCalculator.EvaluateRed((double)i);
                var g = _EquationCalculator.EvaluateGreen((double)i);
                var b = _EquationCalculator.EvaluateBlue((double)i);
                // Each channel comes back as a byte, so it is already within the 0 to 255 range
                // that Color.FromArgb accepts.
                ColoredPoint pd = new ColoredPoint(x, y, z, Color.FromArgb(r, g, b));
                points.Add(pd);
            }
            return new ColorStrip(points.ToArray());
        }

        /// <summary>
        /// Always zero; frames are computed per call in GetFrame rather than counted.
        /// </summary>
        public override int TotalFrames
        {
            get { return 0; }
        }

        public override string ToString()
        {
            return Resources.Text042;
        }

        public override void PostLoadProcess(Project project)
        {
            // Compilation happens before the base class stores the project. After deserialization,
            // a source must pass through this method before GetFrame returns anything but null.
            var equationString = GetEquationText();
            var assembly = GetAssembly(equationString);
            _EquationCalculator = GetEquationCalculator(assembly);
            base.PostLoadProcess(project);
        }

        #region Private helper functions

        /// <summary>
        /// Compiles the source in memory as a library, referencing System and System.Drawing to
        /// match the using lines emitted by GetEquationText. Any exception is swallowed and
        /// reported as a null assembly.
        /// </summary>
        private Assembly GetAssembly(string s)
        {
            try
            {
                // create a C# compiler
                CodeDomProvider csCompiler = new CSharpCodeProvider();

                // create compiler options
                CompilerParameters compilerParameters = new CompilerParameters
                                                        {
                                                            GenerateInMemory = true,
                                                            GenerateExecutable = false,
                                                            CompilerOptions = "/optimize",
                                                            IncludeDebugInformation = false
                                                        };

                // import references
                compilerParameters.ReferencedAssemblies.Add("System.Drawing.dll");
                compilerParameters.ReferencedAssemblies.Add("System.dll");

                // compile the source
                CompilerResults results = csCompiler.CompileAssemblyFromSource(compilerParameters, s);

                // return the assembly
                return results.CompiledAssembly;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up the generated type by its full name and passes this EquationSource as the
        /// constructor's source argument. A missing type (a null Type given to Activator), a
        /// failing constructor, or a method CompiledEvaluator cannot bind all throw inside the try
        /// and end with a null evaluator.
        /// </summary>
        private EquationEvaluator GetEquationCalculator(Assembly assy)
        {
            if (assy == null)
                return null;

            // reflect to the calculator type
            Type calcType = assy.GetType("EquationCalc.EquationCalculator3");

            EquationEvaluator calc = null;

            // create an instance of the type
            try
            {
                calc = new CompiledEvaluator(Activator.CreateInstance(calcType, this));
            }
            catch
            {
                // Silently fail and return calc = null
            }
            return calc;
        }

        /// <summary>
        /// Emits one public class with a constructor taking the source object and six methods, ex,
        /// ey, ez, er, eg and eb, each taking double t. These names and return types must match the
        /// delegate bindings in CompiledEvaluator.
        /// </summary>
        private string GetEquationText()
        {
            // Create C# csModule
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("using System; ");
            sb.AppendLine("using System.Drawing;");
            sb.AppendLine("namespace EquationCalc");
            sb.AppendLine("{");
            sb.AppendLine("    public class EquationCalculator3");
            sb.AppendLine("    {");
            sb.AppendLine("        private object source;");
            sb.AppendLine("        public EquationCalculator3(object source) { this.source = source; }");

            sb.AppendLine("        public short ex(double t)");
            sb.AppendLine("        {");
            // The equation is pasted in as an expression over t; an X equation of t*10 produces
            // the line return (short)(t*10);.
            sb.AppendLine("            return (short)" + FormatPostfix(_XEquation) + ";");
            sb.AppendLine("        }");
            sb.AppendLine("        public short ey(double t)");
            sb.AppendLine("        {");
            sb.AppendLine("            return (short)" + FormatPostfix(_YEquation) + ";");
            sb.AppendLine("        }");
            sb.AppendLine("        public short ez(double t)");
            sb.AppendLine("        {");
            sb.AppendLine("            return (short)" + FormatPostfix(_ZEquation) + ";");
            sb.AppendLine("        }");
            sb.AppendLine("        public byte er(double t)");
            sb.AppendLine("        {");
            sb.AppendLine("            return (byte)" + FormatPostfix2(_REquation) + ";");
            sb.AppendLine("        }");
            sb.AppendLine("        public byte eg(double t)");
            sb.AppendLine("        {");
            sb.AppendLine("            return (byte)" + FormatPostfix2(_GEquation) + ";");
            sb.AppendLine("        }");
            sb.AppendLine("        public byte eb(double t)");
            sb.AppendLine("        {");
            sb.AppendLine("            return (byte)" + FormatPostfix2(_BEquation) + ";");
            sb.AppendLine("        }");

            sb.AppendLine("    }");
            sb.AppendLine("}");

            return sb.ToString();
        }

        /// <summary>
        /// Parenthesizing the whole equation makes the cast cover all of it. Without the
        /// parentheses, t*10 would become (short)t*10, whose result is an int that does not convert
        /// implicitly to the short return type.
        /// </summary>
        private string FormatPostfix(string eq)
        {
            string eqI = "(";
            eqI += eq;
            eqI += ")";
            return eqI;
        }

        private string FormatPostfix2(string eq)
        {
            string eqI = "(";
            eqI += eq;
            eqI += ")";
            return eqI;
        }

        #endregion

        /// <summary>
        /// The frame loop calls through this abstraction, one method per coordinate and per color
        /// channel.
        /// </summary>
        private abstract class EquationEvaluator
        {
            internal abstract short EvaluateX(double t);
            internal abstract short EvaluateY(double t);
            internal abstract short EvaluateZ(double t);
            internal abstract byte EvaluateRed(double t);
            internal abstract byte EvaluateGreen(double t);
            internal abstract byte EvaluateBlue(double t);
        }

        /// <summary>
        /// Evaluates through the methods of the compiled EquationCalculator3 instance.
        /// </summary>
        private class CompiledEvaluator : EquationEvaluator
        {
            private readonly Func<double, short> ex, ey, ez;
            private readonly Func<double, byte> er, eg, eb;

            /// <summary>
            /// Binds each delegate by method name to the compiled instance. A missing or mismatched
            /// method throws here, and GetEquationCalculator catches it.
            /// </summary>
            internal CompiledEvaluator(object calculator)
            {
                ex = (Func<double, short>)Delegate.CreateDelegate(typeof(Func<double, short>), calculator, "ex");
                ey = (Func<double, short>)Delegate.CreateDelegate(typeof(Func<double, short>), calculator, "ey");
                ez = (Func<double, short>)Delegate.CreateDelegate(typeof(Func<double, short>), calculator, "ez");
                er = (Func<double, byte>)Delegate.CreateDelegate(typeof(Func<double, byte>), calculator, "er");
                eg = (Func<double, byte>)Delegate.CreateDelegate(typeof(Func<double, byte>), calculator, "eg");
                eb = (Func<double, byte>)Delegate.CreateDelegate(typeof(Func<double, byte>), calculator, "eb");
            }

            internal override short EvaluateX(double t) { return ex(t); }
            internal override short EvaluateY(double t) { return ey(t); }
            internal override short EvaluateZ(double t) { return ez(t); }
            internal override byte EvaluateRed(double t) { return er(t); }
            internal override byte EvaluateGreen(double t) { return eg(t); }
            internal override byte EvaluateBlue(double t) { return eb(t); }
        }
    }
}
