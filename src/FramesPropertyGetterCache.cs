using System.Collections.Concurrent;
using System.Reflection;

namespace SolmeTix;

/// <summary>
/// Reads a frame's sub-frame by property name, as a view that binds by name does. Each property is
/// looked up once per frame type and name.
/// </summary>
public static class FramesPropertyGetterCache
{
    private static readonly ConcurrentDictionary<(Type, string), PropertyInfo> Getters = new();

    /// <summary>
    /// Null for a name that the frame has no property of.
    /// </summary>
    public static object GetSubFrameOfType(object frame, string name) =>
        Getters.GetOrAdd((frame.GetType(), name), key => key.Item1.GetProperty(key.Item2))?.GetValue(frame);
}
