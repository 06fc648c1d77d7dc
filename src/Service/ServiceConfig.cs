/*
 * Holds the preferences object, created at construction, and saves it through Preferences.Save.
 */
using HostShare.Models;

namespace HostShare.Service;
public class ServiceConfig
{
    public Preferences Data { get; private set; } = new();

    public void Save() => Data.Save();
}
