namespace Norrorix.SmartClient.Interfaces
{
    /// <summary>
    /// A condition that decides whether a menu item can execute
    /// </summary>
    public interface IPredicate
    {
        /// <summary>
        /// Evaluates the condition
        /// </summary>
        /// <returns>True if the condition holds otherwise false</returns>
        bool Evaluate();
    }
}
