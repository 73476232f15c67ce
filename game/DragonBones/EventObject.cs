namespace DragonBones
{
    /// <summary>
    /// - The event listener.
    /// </summary>
    /// <seealso cref="DragonBones.IEventDispatcher"/>
    public delegate void ListenerDelegate<T>(string type, T eventObject);
}
