// Stand-in for Prism's modularity (Prism is served by no registry): a catalog of module types and
// a manager that makes each module through the container and initializes it, in catalog order.
using System;
using System.Collections.Generic;
using Unity;

namespace Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public class ModuleInfo
    {
        public ModuleInfo(string moduleName, Type moduleType)
        {
            ModuleName = moduleName;
            ModuleType = moduleType;
        }

        public string ModuleName { get; }

        public Type ModuleType { get; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules => modules;

        /// <summary>
        /// Adds a module; its name is the name of its type.
        /// </summary>
        public void AddModule(Type moduleType)
        {
            if (moduleType == null)
            {
                throw new ArgumentNullException(nameof(moduleType));
            }

            modules.Add(new ModuleInfo(moduleType.Name, moduleType));
        }
    }

    public class LoadModuleCompletedEventArgs : EventArgs
    {
        public LoadModuleCompletedEventArgs(ModuleInfo moduleInfo)
        {
            ModuleInfo = moduleInfo;
        }

        public ModuleInfo ModuleInfo { get; }
    }

    public interface IModuleManager
    {
        event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;

        void Run();
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IModuleCatalog moduleCatalog;
        private readonly IUnityContainer container;

        public ModuleManager(IModuleCatalog moduleCatalog, IUnityContainer container)
        {
            if (moduleCatalog == null)
            {
                throw new ArgumentNullException(nameof(moduleCatalog));
            }

            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            this.moduleCatalog = moduleCatalog;
            this.container = container;
        }

        public event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;

        /// <summary>
        /// Makes and initializes every module of the catalog; LoadModuleCompleted follows each one.
        /// </summary>
        public void Run()
        {
            foreach (ModuleInfo moduleInfo in moduleCatalog.Modules)
            {
                var module = (IModule)container.Resolve(moduleInfo.ModuleType);
                module.Initialize();
                LoadModuleCompleted?.Invoke(this, new LoadModuleCompletedEventArgs(moduleInfo));
            }
        }
    }
}
