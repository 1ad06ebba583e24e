/*
 * An empty PropertyAttribute that marks fields and holds no data itself.
 */
using UnityEngine;

public class SerializedScene : PropertyAttribute
{
}
