namespace Xna;
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

/// <summary>
/// Chooses a storage device through the Guide's device selector and watches it. PromptForDevice
/// asks the selector for PlayerToPrompt when the game next updates. A selector answer with no
/// device raises DeviceSelectorCanceled, and a chosen device that stops being connected raises
/// DeviceDisconnected; either way the handler's EventResponse decides whether to prompt again
/// (None does not).
/// </summary>
public class Storage : GameComponent
{
    private volatile bool promptPending;
    private bool deviceWasConnected;

    public Storage(Game game)
        : base(game)
    {
    }

    public event EventHandler<StorageEventArgs> DeviceSelectorCanceled;
    public event EventHandler<StorageEventArgs> DeviceDisconnected;

    /// <summary>
    /// The chosen device; it stays set after a disconnect, with IsConnected false.
    /// </summary>
    public StorageDevice Device { get; private set; }

    public PlayerIndex PlayerToPrompt { get; set; }

    /// <summary>
    /// May be called from any thread; the selector opens on the next Update.
    /// </summary>
    public void PromptForDevice()
    {
        promptPending = true;
    }

    public override void Update(GameTime gameTime)
    {
        if (Device != null && deviceWasConnected && !Device.IsConnected)
        {
            deviceWasConnected = false;
            Respond(DeviceDisconnected);
        }
        if (promptPending && !Guide.IsVisible)
        {
            promptPending = false;
            Guide.BeginShowStorageDeviceSelector(PlayerToPrompt, this.SelectorClosed, null);
        }
        base.Update(gameTime);
    }

    private void SelectorClosed(IAsyncResult result)
    {
        StorageDevice device = Guide.EndShowStorageDeviceSelector(result);
        if (device == null)
        {
            Respond(DeviceSelectorCanceled);
        }
        else
        {
            Device = device;
            deviceWasConnected = device.IsConnected;
        }
    }

    private void Respond(EventHandler<StorageEventArgs> handler)
    {
        StorageEventArgs e = new StorageEventArgs();
        if (handler != null)
        {
            handler(this, e);
        }
        if (e.EventResponse != StorageSelectorEventResponse.None)
        {
            promptPending = true;
        }
    }
}
