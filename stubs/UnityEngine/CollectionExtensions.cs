// Stand-in for the Unity engine (not Unity): Unity's scripting runtime (.NET Standard 2.1) has this call, net48 lacks it.
namespace System.Collections.Generic
{
    public static class CollectionExtensions
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            // A null dictionary throws NullReferenceException here, not ArgumentNullException as
            // in .NET.
            return dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }
    }
}
