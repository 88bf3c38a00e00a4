using System;
using System.Collections.Generic;

/// <summary>
/// Serializable dictionary of the sprite framework
/// </summary>
[Serializable]
public class JALRAVEX_Dictionary<TKey, TValue> : Dictionary<TKey, TValue> {
}
