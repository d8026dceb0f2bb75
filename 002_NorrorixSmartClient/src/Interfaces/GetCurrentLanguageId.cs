/*
 * Delegate returning an integer language id, the same signature as
 * ILocalization.GetCurrentLanguageId.
 */
namespace Norrorix.SmartClient.Interfaces
{
    public delegate int GetCurrentLanguageId();
}
