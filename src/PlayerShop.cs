/*
 * Declares a Unity component with no fields or methods, so attaching it adds no behavior beyond
 * MonoBehaviour's own.
 */
using UnityEngine;

public class PlayerShop : MonoBehaviour {
}
