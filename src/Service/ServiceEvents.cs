/*
 * Declares messages for the shared event aggregator: tip notifications, UAV selection changes and
 * application close.
 */
using Component.UAV;

namespace HostShare.Service;

/// <summary>
/// The messages published through the shared event aggregator.
/// </summary>
public interface IGXEvent
{
}

public class TipNotifyEvent : IGXEvent
{
    public string Msg { get; init; }
    public int Level { get; init; }
    public string Caption { get; set; }
    public bool BlockMode { get; set; }
}

public class UAVSelectEvent : IGXEvent
{
    /// <summary>
    /// Carries the new and the previous selection, matching CurrUAV and PrevUAV of UAVAdmin.
    /// </summary>
    public UAVItem CurrUAV { get; init; }
    public UAVItem PrevUAV { get; init; }
}

public class AppCloseEvent : IGXEvent
{
    public object Sender { get; set; }
}
