// Runs a test body in a fresh load of the game, the stand-ins and the host, so that every static starts anew.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Fresh
{
    class Context : AssemblyLoadContext
    {
        readonly string folder = Path.GetDirectoryName(typeof(Fresh).Assembly.Location);

        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(folder, name.Name + ".dll");
            if (name.Name.StartsWith("xunit") || !File.Exists(path))
                return null;
            return LoadFromAssemblyPath(path);
        }
    }

    /// <summary>True outside a fresh load: the caller's own method has then already run in one, and returns.</summary>
    public static bool Enter(Type type, [CallerMemberName] string method = null)
    {
        if (AssemblyLoadContext.GetLoadContext(type.Assembly) != AssemblyLoadContext.Default)
            return false;
        Run(type, method);
        return true;
    }

    /// <summary>Runs the public method of a new instance of the type in a fresh load.</summary>
    public static void Run(Type type, string method, params object[] args)
    {
        Context context = new Context();
        try
        {
            object test = Activator.CreateInstance(context.LoadFromAssemblyPath(type.Assembly.Location).GetType(type.FullName));
            test.GetType().GetMethod(method).Invoke(test, args);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }
}
