// Stand-in for Blend's System.Windows.Interactivity: the XAML namespace mapping of the assembly.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
