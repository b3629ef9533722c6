/*
 * A component with no fields or methods; it adds no behaviour.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
public class StoreKitEventListener : MonoBehaviour 
{
}
