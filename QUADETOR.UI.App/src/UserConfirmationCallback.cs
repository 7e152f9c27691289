/*
 * Declares a callback type that takes one state object and returns nothing.
 */
namespace QUADETOR.UI.App
{
    public delegate void UserConfirmationCallback(object state);
}
