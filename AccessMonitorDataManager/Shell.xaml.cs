/*
 * Main window; after loading its XAML, it takes its title from the assembly's AssemblyTitle
 * attribute, or null if absent.
 */
using System;
using System.Reflection;
using System.Windows;

namespace AccessMonitorDataManager
{
    public partial class Shell : Window
    {
        public Shell()
        {
            InitializeComponent();

            var attribute = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false) as AssemblyTitleAttribute;

            Title = attribute?.Title;
        }
    }
}
