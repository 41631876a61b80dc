using UnityEngine;

/// <summary>
/// Adds nothing to Slab and only gives the final slab its own component type.
/// </summary>
public class SlabLast : Slab {

}
