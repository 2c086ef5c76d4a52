/*
 * Adds a component of the same runtime type as the original to another GameObject, then copies its
 * public instance fields and writable properties across by reflection. Members named in exclusions
 * are left alone.
 */
using UnityEngine;
using System.Reflection;
using System.Linq;

namespace Ralmevan.WeldingSmeltingSoldering {
    public static class ComponentUtils {
        public static T Copy<T>(T original, GameObject destination, params string[] exclusions) where T : Component {
            // The runtime type is used, so a derived component's own public members are copied
            // too.
            System.Type type = original.GetType();
            Component copy = destination.AddComponent(type);

            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(field => !exclusions.Any(ex => field.Name == ex));
            foreach (var field in fields) {
                // A member that fails to copy is logged and skipped, and the rest are still
                // copied.
                try {
                    field.SetValue(copy, field.GetValue(original));
                } catch {
                    Logger.LogWarning("Could not copy " + field.Name + ".");
                }
            }

            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(prop => !exclusions.Any(ex => prop.Name == ex));
            foreach (var prop in properties) {
                // Read-only properties are skipped, and so is name, so the copy keeps its own
                // name.
                if (!prop.CanWrite || prop.Name == "name") continue;
                try {
                    prop.SetValue(copy, prop.GetValue(original, null), null);
                } catch {
                    Logger.LogWarning("Could not copy " + prop.Name + ".");
                }
            }

            return copy as T;
        }
    }
}
