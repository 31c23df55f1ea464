/*
 * Event arguments holding a settable flag saying whether to prompt for a device.
 */
namespace Xna;
using System;

public class StoragePromptEventArgs : EventArgs
{
    public bool PromptForDevice { get; set; }
}
