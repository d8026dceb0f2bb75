using System;

namespace Norrorix.SmartClient.Interfaces
{
    /// <summary>
    /// Delegate for language changed
    /// </summary>
    /// <param name="cultureId"></param>
    public delegate void LanguageChanged(int cultureId);
}
