/*
 * Contract for objects reporting typed property changes to EventControllers and taking unload
 * callbacks.
 */
using System;

public interface INotifyPropChanged
{
    void SetEventController(EventController controller);
    void RemoveEventController(EventController controller);
    void OnPropertyChanged<T>(string propertyName, T value);
    void AddUnloadCallback(Action onUnload);
}
