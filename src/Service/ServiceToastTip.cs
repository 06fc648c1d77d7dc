/*
 * Sends tip text at three levels to the injected logger; no window or toast is shown here.
 */
using System.Windows;

using Stylet;

namespace HostShare.Service;

public class ServiceToastTip(ILogger logger)
{
    public void Info(string text)
    {
        logger.LogInfo(text);
    }

    public void Warn(string text)
    {
        logger.LogWarning(text);
    }

    public void Error(string text)
    {
        logger.LogError(null, text);
    }
}
