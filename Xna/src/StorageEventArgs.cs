/*
 * Event arguments holding a storage selector response, which any holder can read or replace.
 */
namespace Xna;
using System;

public class StorageEventArgs : EventArgs
{
    public StorageSelectorEventResponse EventResponse { get; set; }
}
