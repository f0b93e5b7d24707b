// Stand-in for DevExpress.Mvvm.POCO.ViewModelSource: builds at run time a subclass of a view model
// whose virtual auto-properties raise PropertyChanged (and call their On...Changed method) when set,
// and whose public methods Foo() or FooAsync() with at most one parameter have a command FooCommand.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Mvvm.DataAnnotations;

namespace DevExpress.Mvvm.POCO
{
    public static class ViewModelSource
    {
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<Type, Type> PocoTypes = new Dictionary<Type, Type>();
        private static readonly List<MethodInfo> ChangedCallbacks = new List<MethodInfo>();
        private static readonly ConditionalWeakTable<object, HandlerHolder> Handlers = new ConditionalWeakTable<object, HandlerHolder>();
        private static readonly List<MethodInfo> CommandMethods = new List<MethodInfo>();
        private static readonly ConditionalWeakTable<object, Dictionary<MethodInfo, ICommand>> Commands = new ConditionalWeakTable<object, Dictionary<MethodInfo, ICommand>>();
        private static ModuleBuilder _module;

        public static Type GetPOCOType(Type type)
        {
            lock (PocoTypes)
            {
                if (!PocoTypes.TryGetValue(type, out var pocoType))
                {
                    pocoType = BuildType(type);
                    PocoTypes.Add(type, pocoType);
                }
                return pocoType;
            }
        }

        /// <summary>Runs the given constructor call and member initializers against the generated type.</summary>
        public static T Create<T>(Expression<Func<T>> constructorExpression) where T : class
        {
            var init = constructorExpression.Body as MemberInitExpression;
            var newExpression = init?.NewExpression ?? (NewExpression)constructorExpression.Body;
            var constructor = GetPOCOType(typeof(T)).GetConstructor(newExpression.Constructor.GetParameters().Select(p => p.ParameterType).ToArray());
            var instance = (T)constructor.Invoke(newExpression.Arguments.Select(Evaluate).ToArray());
            foreach (var binding in init?.Bindings.OfType<MemberAssignment>() ?? Enumerable.Empty<MemberAssignment>())
            {
                var value = Evaluate(binding.Expression);
                if (binding.Member is PropertyInfo property)
                {
                    property.SetValue(instance, value);
                }
                else
                {
                    ((FieldInfo)binding.Member).SetValue(instance, value);
                }
            }
            return instance;
        }

        public static void RaisePropertyChanged(object viewModel, string propertyName)
        {
            if (viewModel is BindableBase bindable)
            {
                bindable.RaisePropertyChangedInternal(propertyName);
            }
            else if (Handlers.TryGetValue(viewModel, out var holder))
            {
                holder.Handler?.Invoke(viewModel, new PropertyChangedEventArgs(propertyName));
            }
        }

        public static void AddHandler(object viewModel, PropertyChangedEventHandler handler) =>
            Handlers.GetOrCreateValue(viewModel).Handler += handler;

        public static void RemoveHandler(object viewModel, PropertyChangedEventHandler handler) =>
            Handlers.GetOrCreateValue(viewModel).Handler -= handler;

        public static void CallChanged(int callbackIndex, object viewModel, object oldValue)
        {
            var callback = ChangedCallbacks[callbackIndex];
            callback.Invoke(viewModel, callback.GetParameters().Length == 0 ? null : new[] { oldValue });
        }

        /// <summary>The view model's command for the method, made on the first read and kept.</summary>
        public static ICommand GetCommand(int methodIndex, object viewModel)
        {
            var method = CommandMethods[methodIndex];
            var commands = Commands.GetOrCreateValue(viewModel);
            lock (commands)
            {
                if (!commands.TryGetValue(method, out var command))
                {
                    command = CreateCommand(viewModel, method);
                    commands.Add(method, command);
                }
                return command;
            }
        }

        private static object Evaluate(Expression expression) =>
            Expression.Lambda<Func<object>>(Expression.Convert(expression, typeof(object))).Compile()();

        private static Type BuildType(Type type)
        {
            if (_module == null)
            {
                _module = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("DevExpress.Mvvm.POCO.Generated"), AssemblyBuilderAccess.Run)
                    .DefineDynamicModule("DevExpress.Mvvm.POCO.Generated");
            }
            var builder = _module.DefineType(type.FullName + "_" + PocoTypes.Count, TypeAttributes.Public | TypeAttributes.Class, type);
            foreach (var constructor in type.GetConstructors(InstanceMembers).Where(c => c.IsPublic || c.IsFamily || c.IsFamilyOrAssembly))
            {
                DefineConstructor(builder, constructor);
            }
            // In this stub, INotifyPropertyChanged is the only interface the generated type adds;
            // DevExpress POCO types also implement ISupportServices and ISupportParentViewModel,
            // which here exist only when the view model's own class implements them.
            if (!typeof(INotifyPropertyChanged).IsAssignableFrom(type))
            {
                builder.AddInterfaceImplementation(typeof(INotifyPropertyChanged));
                DefineEventAccessor(builder, "add_PropertyChanged", nameof(AddHandler));
                DefineEventAccessor(builder, "remove_PropertyChanged", nameof(RemoveHandler));
            }
            foreach (var property in type.GetProperties(InstanceMembers).Where(IsBindable))
            {
                DefineSetter(builder, type, property);
            }
            var memberNames = new HashSet<string>(type.GetMembers(InstanceMembers).Select(m => m.Name));
            // In this stub, command methods are chosen by signature alone and the Command
            // attribute is ignored, so Command(false) does not suppress a command and a Name given
            // there does not rename it, unlike DevExpress.
            foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(IsCommandMethod))
            {
                if (memberNames.Add(CommandBaseName(method) + "Command"))
                {
                    DefineCommand(builder, method);
                }
            }
            return builder.CreateType();
        }

        private static bool IsBindable(PropertyInfo property)
        {
            var getter = property.GetGetMethod(true);
            var setter = property.GetSetMethod(true);
            // In this stub, any BindableProperty attribute makes a property bindable whatever its
            // argument, so BindableProperty(false) does not exclude a virtual auto-property as it
            // does in DevExpress.
            return getter != null && setter != null && getter.IsPublic && getter.IsVirtual && !getter.IsFinal
                   && (setter.IsPublic || setter.IsFamily || setter.IsFamilyOrAssembly)
                   && (property.IsDefined(typeof(BindablePropertyAttribute)) || property.DeclaringType.GetField($"<{property.Name}>k__BackingField", InstanceMembers) != null);
        }

        private static bool IsCommandMethod(MethodInfo method) =>
            !method.IsSpecialName && !method.IsGenericMethodDefinition && method.DeclaringType.Assembly != typeof(ViewModelSource).Assembly
            && (method.ReturnType == typeof(void) || method.ReturnType == typeof(Task))
            && method.GetParameters().Length <= 1 && !method.GetParameters().Any(p => p.ParameterType.IsByRef);

        private static string CommandBaseName(MethodInfo method) =>
            method.Name.EndsWith("Async", StringComparison.Ordinal) ? method.Name.Substring(0, method.Name.Length - "Async".Length) : method.Name;

        private static void DefineConstructor(TypeBuilder builder, ConstructorInfo constructor)
        {
            var parameters = constructor.GetParameters();
            var constructorBuilder = builder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, parameters.Select(p => p.ParameterType).ToArray());
            for (var i = 0; i < parameters.Length; i++)
            {
                // Names and default values are kept: the container binds by both.
                var parameter = parameters[i];
                var parameterBuilder = constructorBuilder.DefineParameter(i + 1, parameter.HasDefaultValue ? ParameterAttributes.Optional | ParameterAttributes.HasDefault : ParameterAttributes.None, parameter.Name);
                if (parameter.HasDefaultValue)
                {
                    parameterBuilder.SetConstant(parameter.DefaultValue);
                }
            }
            var il = constructorBuilder.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            for (var i = 1; i <= parameters.Length; i++)
            {
                il.Emit(OpCodes.Ldarg, i);
            }
            il.Emit(OpCodes.Call, constructor);
            il.Emit(OpCodes.Ret);
        }

        private static void DefineEventAccessor(TypeBuilder builder, string name, string helperName)
        {
            var method = builder.DefineMethod("System.ComponentModel.INotifyPropertyChanged." + name,
                MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.SpecialName,
                typeof(void), new[] { typeof(PropertyChangedEventHandler) });
            var il = method.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Call, typeof(ViewModelSource).GetMethod(helperName));
            il.Emit(OpCodes.Ret);
            builder.DefineMethodOverride(method, typeof(INotifyPropertyChanged).GetMethod(name));
        }

        /// <summary>
        /// set_X: if the new value differs from the old one, set it through the base setter, raise
        /// PropertyChanged and call On{X}Changed (or the method the BindableProperty attribute names).
        /// </summary>
        private static void DefineSetter(TypeBuilder builder, Type type, PropertyInfo property)
        {
            var baseSetter = property.GetSetMethod(true);
            var propertyType = property.PropertyType;
            var setter = builder.DefineMethod(baseSetter.Name,
                (baseSetter.Attributes & MethodAttributes.MemberAccessMask) | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.SpecialName,
                typeof(void), new[] { propertyType });
            var il = setter.GetILGenerator();
            var oldValue = il.DeclareLocal(typeof(object));
            var end = il.DefineLabel();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, property.GetGetMethod(true));
            il.Emit(OpCodes.Box, propertyType);
            il.Emit(OpCodes.Stloc, oldValue);
            il.Emit(OpCodes.Ldloc, oldValue);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Box, propertyType);
            il.Emit(OpCodes.Call, typeof(object).GetMethod(nameof(Equals), new[] { typeof(object), typeof(object) }));
            il.Emit(OpCodes.Brtrue, end);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Call, baseSetter);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldstr, property.Name);
            il.Emit(OpCodes.Call, typeof(ViewModelSource).GetMethod(nameof(RaisePropertyChanged)));
            // In this stub, only the changed callback is wired: DevExpress also calls
            // On{X}Changing (or the attribute's OnPropertyChangingMethodName) before the new value
            // is set, and nothing here ever does.
            var callbackName = property.GetCustomAttribute<BindablePropertyAttribute>()?.OnPropertyChangedMethodName ?? $"On{property.Name}Changed";
            var callback = type.GetMethods(InstanceMembers).FirstOrDefault(m => m.Name == callbackName
                && (m.GetParameters().Length == 0 || m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == propertyType));
            if (callback != null)
            {
                ChangedCallbacks.Add(callback);
                il.Emit(OpCodes.Ldc_I4, ChangedCallbacks.Count - 1);
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldloc, oldValue);
                il.Emit(OpCodes.Call, typeof(ViewModelSource).GetMethod(nameof(CallChanged)));
            }
            il.MarkLabel(end);
            il.Emit(OpCodes.Ret);
        }

        /// <summary>get_{Foo}Command: returns GetCommand for the method's index and this view model.</summary>
        private static void DefineCommand(TypeBuilder builder, MethodInfo method)
        {
            CommandMethods.Add(method);
            var name = CommandBaseName(method) + "Command";
            var getter = builder.DefineMethod("get_" + name, MethodAttributes.Public | MethodAttributes.HideBySig | MethodAttributes.SpecialName, typeof(ICommand), Type.EmptyTypes);
            var il = getter.GetILGenerator();
            il.Emit(OpCodes.Ldc_I4, CommandMethods.Count - 1);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(ViewModelSource).GetMethod(nameof(GetCommand)));
            il.Emit(OpCodes.Ret);
            builder.DefineProperty(name, PropertyAttributes.None, typeof(ICommand), Type.EmptyTypes).SetGetMethod(getter);
        }

        /// <summary>
        /// A command taking the method's parameter type (any parameter for none), an AsyncCommand for a
        /// Task method; it is enabled by Can{Method} (or Can{Foo} for FooAsync) with the same parameter
        /// when the view model has one.
        /// </summary>
        private static ICommand CreateCommand(object viewModel, MethodInfo method)
        {
            var parameterTypes = method.GetParameters().Select(p => p.ParameterType).ToArray();
            var parameter = Expression.Parameter(parameterTypes.FirstOrDefault() ?? typeof(object));
            var arguments = parameterTypes.Length == 0 ? new Expression[0] : new Expression[] { parameter };
            var canMethod = new[] { method.Name, CommandBaseName(method) }
                .Select(name => viewModel.GetType().GetMethod("Can" + name, parameterTypes))
                .FirstOrDefault(m => m != null && !m.IsStatic && m.ReturnType == typeof(bool));
            Delegate Lambda(MethodInfo target) =>
                target == null ? null : Expression.Lambda(Expression.Call(Expression.Constant(viewModel), target, arguments), parameter).Compile();
            var commandType = (method.ReturnType == typeof(Task) ? typeof(AsyncCommand<>) : typeof(DelegateCommand<>)).MakeGenericType(parameter.Type);
            return (ICommand)Activator.CreateInstance(commandType, Lambda(method), Lambda(canMethod));
        }

        private sealed class HandlerHolder
        {
            public PropertyChangedEventHandler Handler;
        }
    }
}
