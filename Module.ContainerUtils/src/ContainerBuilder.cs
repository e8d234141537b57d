/*
 * Loads every DLL in the application base directory that is not yet loaded, then registers into a
 * LightInject container each loaded assembly marked with CompositionRootTypeAttribute, with the
 * calling assembly registered last. It then switches the container to per-logical-call-context
 * scoping and opens one root scope, stored in a static map keyed by container. DisposeContainer is
 * the counterpart: it disposes that scope before the container. Configuring the same container
 * twice without disposing it throws.
 */
using LightInject;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Collections.Generic;

namespace Module.ContainerUtils
{
    public static class ContainerBuilder
    {
        /// <summary>
        /// Maps each configured container to its root scope; TryAdd keeps at most one entry per
        /// container.
        /// </summary>
        private static readonly ConcurrentDictionary<IServiceContainer, Scope> Scopes = new ConcurrentDictionary<IServiceContainer, Scope>();

        /// <summary>
        /// 配置 Light Inject 并返回容器实例，根据实际情况完成服务的注册与构建操作
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        public static IServiceContainer ConfigureContainer(IServiceContainer container)
        {
            LoadCurrentDirectoryAssemblies();

            // Resolves to the assembly whose code called ConfigureContainer, not this utility
            // assembly.
            ProcessRegistrations(container, Assembly.GetCallingAssembly());
            // Set before BeginScope so the root scope is tracked per logical call context and
            // flows across async continuations.
            container.ScopeManagerProvider = new PerLogicalCallContextScopeManagerProvider();
            var scope = container.BeginScope();

            if (!Scopes.TryAdd(container, scope))
            {
                throw new InvalidOperationException($"Scope for container {container.GetHashCode():X} already registered");
            }

            return container;
        }

        /// <summary>
        /// 释放容器
        /// </summary>
        /// <param name="container"></param>
        public static void DisposeContainer(IServiceContainer container)
        {
            // Need to dispose of the scope before disposing of the container.
            // If the container is disposed of first, any disposable dependencies
            // which have scoped lifetimes will never be released since their parent
            // scope is disposed.
            while (Scopes.TryRemove(container, out Scope scope))
            {
                // Scoped disposables created under this scope are released here.
                scope.Dispose();
            }

            container.Dispose();
        }

        /// <summary>
        /// 初始化容器注册表
        ///   1.注册Container工厂类
        ///   2.将当前应用程序AppDomain下除调用程序集外所有贴有<see cref="CompositionRootTypeAttribute"/>特性的程序集进行注册
        ///   3.若调用程序集(调用ConfigureContainer的程序集)贴有<see cref="CompositionRootTypeAttribute"/>特性则进行注册
        /// </summary>
        /// <param name="container"></param>
        /// <param name="callingAssembly"></param>
        private static void ProcessRegistrations(IServiceContainer container, Assembly callingAssembly)
        {
            // Makes the IServiceFactory itself resolvable.
            container.Register(factory => factory,new PerRequestLifeTime());

            foreach (var loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {

                // The calling assembly is skipped here so that it is registered only once, after
                // all the others.
                if (loadedAssembly.GetCustomAttributes(typeof(CompositionRootTypeAttribute), true).Any()
                    && loadedAssembly != callingAssembly)
                {
                    container.RegisterAssembly(loadedAssembly);
                }
            }

            if (callingAssembly.GetCustomAttributes(typeof(CompositionRootTypeAttribute), true).Any())
            {
                container.RegisterAssembly(callingAssembly);
            }
        }

        /// <summary>
        /// 将当前目录下的dll加载
        /// </summary>
        private static void LoadCurrentDirectoryAssemblies()
        {
            // Dynamic assemblies have no file location, so they are dropped before Location is
            // read.
            var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies().Where(i => !i.IsDynamic).ToList();
            var loadedPaths = loadedAssemblies.Select(a => a.Location).ToArray();
            var referencedPaths = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll");
            // Comparison ignores case, so "C:\App\Foo.dll" matches an already loaded
            // "c:\app\foo.dll".
            var toLoad = referencedPaths.Where(r => !loadedPaths.Contains(r, StringComparer.InvariantCultureIgnoreCase)).ToList();
            toLoad.ForEach(path =>
            {
                try
                {
                    // Files that are not managed assemblies throw BadImageFormatException and are
                    // skipped; any other load error propagates.
                    loadedAssemblies.Add(AppDomain.CurrentDomain.Load(AssemblyName.GetAssemblyName(path)));
                }
                catch (BadImageFormatException) { }
            });
        }
    }
}
