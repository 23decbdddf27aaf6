/*
 * Observable collection tagged with a key and filled once from the given items at construction, so
 * grouped lists can show each group under its key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.Dynamic {
    public class Grouping<TK, T>: ObservableCollection<T> {
        public TK Key { get; }

        public Grouping(TK key, IEnumerable<T> items) {
            Key = key;
            foreach (var item in items) {
                Items.Add(item);
            }
        }
    }
}
