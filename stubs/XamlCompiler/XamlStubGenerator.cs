// Stand-in for the Windows-only XAML markup compiler (the real one produces .g.cs/.g.i.cs
// and .xbf on Windows). For each .xaml AdditionalFile with an x:Class it generates only what
// the app's code uses: a partial class with fields for named elements and InitializeComponent()
// (LoadComponent, FindName, event subscriptions). No Connect/IComponentConnector, x:Bind or Main.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;

namespace XamlCompiler
{
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlStubGenerator : IIncrementalGenerator
    {
        private const string PresentationNs = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string XNs = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly string[] DefaultNamespaces =
        {
            "Windows.UI.Xaml.Controls",
            "Windows.UI.Xaml",
            "Windows.UI.Xaml.Controls.Primitives",
            "Windows.UI.Xaml.Shapes",
            "Windows.UI.Xaml.Media",
            "Windows.UI.Xaml.Media.Animation",
            "Windows.UI.Xaml.Documents",
        };

        // Names inside these elements belong to templates/resources, not to the page.
        private static readonly HashSet<string> SkippedContainers = new HashSet<string>
        {
            "DataTemplate", "ControlTemplate", "ItemsPanelTemplate", "Style", "ResourceDictionary",
        };

        private static readonly DiagnosticDescriptor UnnamedEventElement = new DiagnosticDescriptor(
            "XAMLSTUB001", "Event on an element without x:Name",
            "{0}: element <{1}> subscribes to event '{2}' but has no x:Name; the XAML stub generator skips it",
            "XamlStub", DiagnosticSeverity.Warning, isEnabledByDefault: true);

        private static readonly DiagnosticDescriptor UnresolvedType = new DiagnosticDescriptor(
            "XAMLSTUB002", "Unresolved XAML element type",
            "{0}: type of element <{1}> not found in the compilation; its events are not wired (and it gets no field unless it has a using: prefix)",
            "XamlStub", DiagnosticSeverity.Warning, isEnabledByDefault: true);

        private static readonly DiagnosticDescriptor BadXaml = new DiagnosticDescriptor(
            "XAMLSTUB003", "XAML file not handled",
            "{0}: {1}",
            "XamlStub", DiagnosticSeverity.Warning, isEnabledByDefault: true);

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider
                .Where(t => t.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Combine(context.AnalyzerConfigOptionsProvider.Select((p, _) =>
                    p.GlobalOptions.TryGetValue("build_property.projectdir", out var dir) ? dir : null))
                .Combine(context.CompilationProvider);

            context.RegisterSourceOutput(files, (spc, input) =>
                Generate(spc, input.Left.Left, input.Left.Right, input.Right));
        }

        private sealed class Named
        {
            public string Name, Type, Modifier;
            public bool IsRoot;
        }

        private static void Generate(SourceProductionContext spc, AdditionalText file, string projectDir, Compilation compilation)
        {
            string text = file.GetText(spc.CancellationToken)?.ToString();
            if (text == null) return;

            XDocument doc;
            try { doc = XDocument.Parse(text, LoadOptions.SetLineInfo); }
            catch (XmlException e)
            {
                spc.ReportDiagnostic(Diagnostic.Create(BadXaml, Location.None, file.Path, "invalid XML: " + e.Message));
                return;
            }

            XElement root = doc.Root;
            string xClass = (string)root.Attribute(XName.Get("Class", XNs));
            if (string.IsNullOrWhiteSpace(xClass)) return;

            string relPath = RelativePath(file.Path, projectDir);
            if (relPath == null)
            {
                spc.ReportDiagnostic(Diagnostic.Create(BadXaml, Location.None, file.Path,
                    "file is not under build_property.projectdir (add <CompilerVisibleProperty Include=\"ProjectDir\" />)"));
                return;
            }

            INamedTypeSymbol rootType = ResolveType(root, compilation);
            if (rootType == null)
            {
                Report(spc, BadXaml, file, root, "root element type <" + root.Name.LocalName + "> not found; nothing generated");
                return;
            }

            var fields = new List<Named>();
            var events = new List<string>(); // generated "this.x.E += h;" lines
            var seen = new HashSet<string>();
            Visit(root, isRoot: true);

            void Visit(XElement el, bool isRoot)
            {
                // Property elements (Grid.RowDefinitions, Button.Content...) are not objects: walk into them.
                if (el.Name.LocalName.Contains("."))
                {
                    foreach (var child in el.Elements()) Visit(child, false);
                    return;
                }
                string ns = el.Name.NamespaceName;
                if (ns != PresentationNs && ClrNamespace(ns) == null) return; // design-time/unknown namespaces

                string name = (string)el.Attribute(XName.Get("Name", XNs)) ?? (string)el.Attribute("Name");
                INamedTypeSymbol type = isRoot ? rootType : ResolveType(el, compilation);
                // An unresolved using: type still gets its field, so the compiler names the missing type.
                string typeName = isRoot ? "global::" + xClass
                    : type != null ? type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat)
                    : ns != PresentationNs ? "global::" + ClrNamespace(ns) + "." + el.Name.LocalName : null;
                if (type == null)
                    Report(spc, UnresolvedType, file, el, el.Name.LocalName);
                if (name != null && typeName != null && seen.Add(name))
                {
                    string modifier = ((string)el.Attribute(XName.Get("FieldModifier", XNs)) ?? "private").ToLowerInvariant();
                    if (modifier == "notpublic") modifier = "internal";
                    fields.Add(new Named { Name = name, Type = typeName, Modifier = modifier, IsRoot = isRoot });
                }
                if (type != null)
                {
                    foreach (var attr in el.Attributes())
                    {
                        if (attr.IsNamespaceDeclaration || attr.Name.Namespace != XNamespace.None) continue;
                        string attrName = attr.Name.LocalName;
                        string handler = attr.Value.Trim();
                        if (attrName.Contains(".") || handler.StartsWith("{") || handler.Length == 0) continue;
                        if (!HasEvent(type, attrName)) continue;
                        if (isRoot) events.Add($"this.{attrName} += {handler};");
                        else if (name != null) events.Add($"this.{name}.{attrName} += {handler};");
                        else Report(spc, UnnamedEventElement, file, el, el.Name.LocalName, attrName);
                    }
                }
                if (SkippedContainers.Contains(el.Name.LocalName)) return;
                foreach (var child in el.Elements()) Visit(child, false);
            }

            int dot = xClass.LastIndexOf('.');
            string nsName = dot < 0 ? null : xClass.Substring(0, dot);
            string className = xClass.Substring(dot + 1);
            bool canFindName = DerivesFrom(rootType, "Windows.UI.Xaml.FrameworkElement");
            string indent = nsName == null ? "    " : "        ";

            var sb = new StringBuilder();
            sb.AppendLine("// <auto-generated/>");
            sb.AppendLine("// Generated by stubs/XamlCompiler, a stand-in for the Windows-only XAML markup compiler,");
            sb.AppendLine("// from " + relPath + ".");
            sb.AppendLine("#pragma warning disable");
            if (nsName != null) sb.AppendLine("namespace " + nsName).AppendLine("{");
            string ci = nsName == null ? "" : "    ";
            sb.AppendLine(ci + "partial class " + className + " : " + rootType.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat));
            sb.AppendLine(ci + "{");
            foreach (var f in fields)
                sb.AppendLine($"{indent}{f.Modifier} {f.Type} {f.Name};");
            sb.AppendLine(indent + "private bool _contentLoaded;");
            sb.AppendLine();
            sb.AppendLine(indent + "public void InitializeComponent()");
            sb.AppendLine(indent + "{");
            sb.AppendLine(indent + "    if (_contentLoaded) return;");
            sb.AppendLine(indent + "    _contentLoaded = true;");
            sb.AppendLine(indent + "    global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri(\"ms-appx:///"
                + relPath + "\"), global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Application);");
            foreach (var f in fields)
            {
                if (f.IsRoot) sb.AppendLine($"{indent}    this.{f.Name} = this;");
                else if (canFindName) sb.AppendLine($"{indent}    this.{f.Name} = ({f.Type})this.FindName(\"{f.Name}\");");
            }
            foreach (var e in events) sb.AppendLine(indent + "    " + e);
            sb.AppendLine(indent + "}");
            sb.AppendLine(ci + "}");
            if (nsName != null) sb.AppendLine("}");

            string hint = new string(relPath.Select(c => char.IsLetterOrDigit(c) || c == '.' ? c : '_').ToArray()) + ".g.cs";
            spc.AddSource(hint, SourceText.From(sb.ToString(), Encoding.UTF8));
        }

        private static string ClrNamespace(string xmlns)
        {
            if (xmlns.StartsWith("using:")) return xmlns.Substring(6);
            if (xmlns.StartsWith("clr-namespace:")) return xmlns.Substring(14).Split(';')[0];
            return null;
        }

        private static INamedTypeSymbol ResolveType(XElement el, Compilation compilation)
        {
            string ns = el.Name.NamespaceName;
            string name = el.Name.LocalName;
            if (ns == PresentationNs)
            {
                foreach (var candidate in DefaultNamespaces)
                {
                    var t = compilation.GetTypeByMetadataName(candidate + "." + name);
                    if (t != null) return t;
                }
                return null;
            }
            string clr = ClrNamespace(ns);
            return clr == null ? null : compilation.GetTypeByMetadataName(clr + "." + name);
        }

        private static bool HasEvent(INamedTypeSymbol type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.GetMembers(name).OfType<IEventSymbol>().Any()) return true;
            return false;
        }

        private static bool DerivesFrom(INamedTypeSymbol type, string fullName)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.ToDisplayString() == fullName) return true;
            return false;
        }

        private static string RelativePath(string path, string projectDir)
        {
            if (string.IsNullOrEmpty(projectDir)) return null;
            string p = path.Replace('\\', '/');
            string d = projectDir.Replace('\\', '/').TrimEnd('/') + "/";
            return p.StartsWith(d, StringComparison.OrdinalIgnoreCase) ? p.Substring(d.Length) : null;
        }

        private static void Report(SourceProductionContext spc, DiagnosticDescriptor d, AdditionalText file, XElement el, params object[] args)
        {
            var li = (IXmlLineInfo)el;
            var pos = new LinePosition(Math.Max(li.LineNumber - 1, 0), Math.Max(li.LinePosition - 1, 0));
            var loc = Location.Create(file.Path, new TextSpan(0, 0), new LinePositionSpan(pos, pos));
            spc.ReportDiagnostic(Diagnostic.Create(d, loc, new object[] { System.IO.Path.GetFileName(file.Path) }.Concat(args).ToArray()));
        }
    }
}
