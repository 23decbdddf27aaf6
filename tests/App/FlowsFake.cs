using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// A stand-in for any interface the flows depend on: it records the members called, by name
    /// (properties without their get_/set_ prefix), and answers with what On gave for that member,
    /// a property's last set value, or the return type's default (a completed task for tasks).
    /// </summary>
    public class Fake<T> : DispatchProxy where T : class
    {
        private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();
        private readonly List<string> _calls = new List<string>();

        /// <summary>
        /// DispatchProxy.Create returns the proxy typed as T. The cast through object reaches the
        /// fake behind it.
        /// </summary>
        public static Fake<T> Create() => (Fake<T>)(object)Create<T, Fake<T>>();

        public T Object => (T)(object)this;

        public string[] Calls
        {
            get
            {
                // Calls may be recorded from several threads. The getter returns a copy taken
                // under the lock.
                lock (_calls)
                {
                    return _calls.ToArray();
                }
            }
        }

        public Fake<T> On(string member, Func<object[], object> answer)
        {
            // A later On for the same member replaces the earlier answer.
            _answers[member] = answer;
            return this;
        }

        public Fake<T> On(string member, object value) => On(member, _ => value);

        protected override object Invoke(MethodInfo method, object[] args)
        {
            // "get_Locks" and "set_Locks" both become "Locks", so a value set through a setter is
            // what the getter answers.
            var name = method.Name.StartsWith("get_") || method.Name.StartsWith("set_") ? method.Name.Substring(4) : method.Name;
            lock (_calls)
            {
                _calls.Add(name);
            }
            if (method.Name.StartsWith("set_"))
            {
                var value = args[0];
                // Setting a property also replaces any answer On gave for it.
                _answers[name] = _ => value;
                return null;
            }
            var type = method.ReturnType;
            if (_answers.TryGetValue(name, out var answer))
            {
                var result = answer(args);
                // A plain answer to a Task<T> member is wrapped. For example, On(..., null) on a
                // Task<Delivery> member completes with a null Delivery.
                return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) && !(result is Task)
                    ? FromResult(type.GetGenericArguments()[0], result)
                    : result;
            }
            if (type == typeof(void))
            {
                return null;
            }
            if (type == typeof(Task))
            {
                return Task.CompletedTask;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var inner = type.GetGenericArguments()[0];
                // For example, Task<int> completes with 0 and Task<string> with null.
                return FromResult(inner, inner.IsValueType ? Activator.CreateInstance(inner) : null);
            }
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        private static object FromResult(Type type, object value) =>
            typeof(Task).GetMethods().Single(m => m.Name == nameof(Task.FromResult)).MakeGenericMethod(type).Invoke(null, new[] { value });
    }
}
