/*
 * Holds the preferences object, loaded at construction, and saves it through Preferences.Save.
 */
using HostShare.Models;

namespace HostShare.Service;
public class ServiceConfig
{
    public Preferences Data { get; private set; } = Preferences.Load();

    public void Save() => Data.Save();
}
