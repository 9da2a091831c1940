// Stand-in for Zenject: a DiContainer that binds instances and builds bound classes by their
// constructors from the given arguments and its bindings; ScriptableObjectInstaller; SceneContext,
// which runs its installers in order on Awake, then sets HasResolved and raises OnPostResolve.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace Zenject
{
    public class DiContainer
    {
        private readonly List<ConcreteBinder> _bindings = new List<ConcreteBinder>();

        public void BindInstance<TContract>(TContract p_instance) =>
            _bindings.Add(new ConcreteBinder(this, typeof(TContract), new[] { typeof(TContract) }) { Instance = p_instance });

        /// <summary>Binds T under its own type and every interface it implements.</summary>
        public ConcreteBinder BindInterfacesAndSelfTo<T>()
        {
            var binder = new ConcreteBinder(this, typeof(T), typeof(T).GetInterfaces().Append(typeof(T)).ToArray());
            _bindings.Add(binder);
            return binder;
        }

        public T Resolve<T>() => (T) Resolve(typeof(T));

        public object Resolve(Type p_contract)
        {
            // The first matching binding wins and a miss throws InvalidOperationException; Zenject
            // throws its ZenjectException for a miss and also when several bindings match a single
            // resolve.
            ConcreteBinder binding = _bindings.FirstOrDefault(x => x.Contracts.Contains(p_contract))
                                     ?? throw new InvalidOperationException($"Unable to resolve '{p_contract.Name}'.");
            return binding.GetInstance();
        }

        internal object Instantiate(Type p_type, object[] p_arguments)
        {
            ConstructorInfo constructor = p_type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                                                .OrderByDescending(x => x.GetParameters().Length).First();
            var unused = p_arguments.ToList();
            object[] values = constructor.GetParameters().Select(parameter =>
            {
                object argument = unused.FirstOrDefault(x => parameter.ParameterType.IsInstanceOfType(x));
                if (argument == null)
                    return Resolve(parameter.ParameterType);
                unused.Remove(argument);
                return argument;
            }).ToArray();
            return constructor.Invoke(values);
        }
    }

    public class ConcreteBinder
    {
        private readonly DiContainer _container;
        private readonly Type _concrete;
        private object[] _arguments = Array.Empty<object>();
        internal readonly Type[] Contracts;
        internal object Instance;

        internal ConcreteBinder(DiContainer p_container, Type p_concrete, Type[] p_contracts)
        {
            _container = p_container;
            _concrete = p_concrete;
            Contracts = p_contracts;
        }

        /// <summary>
        /// Does nothing, since every binding here keeps its first instance anyway; in Zenject the
        /// scope comes from this call, AsSingle sharing one instance and AsTransient building a new
        /// one per resolve.
        /// </summary>
        public ConcreteBinder AsSingle() => this;

        public ConcreteBinder WithArguments(params object[] p_arguments)
        {
            _arguments = p_arguments;
            return this;
        }

        /// <summary>Builds the instance now instead of on its first resolve.</summary>
        public void NonLazy() => GetInstance();

        internal object GetInstance() => Instance ??= _container.Instantiate(_concrete, _arguments);
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        public DiContainer Container { get; set; }

        public abstract void InstallBindings();
    }

    public class SceneContext : MonoBehaviour
    {
        [SerializeField] private ScriptableObjectInstaller[] _scriptableObjectInstallers = Array.Empty<ScriptableObjectInstaller>();

        public UnityEvent OnPostResolve = new UnityEvent();
        public DiContainer Container { get; } = new DiContainer();
        public bool HasResolved { get; private set; }

        private void Awake()
        {
            Container.BindInstance(this);
            foreach (ScriptableObjectInstaller installer in _scriptableObjectInstallers)
            {
                installer.Container = Container;
                installer.InstallBindings();
            }
            HasResolved = true;
            OnPostResolve.Invoke();
        }
    }
}
