using System.Windows.Forms;
using QUADETOR.UI.App;
using QUADETOR.UI.App.Share;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// BaseForm hosting two screens as the app's dialogs do: show, find by name, and back to the first.
    /// </summary>
    public class BaseFormTests
    {
        [Fact]
        public void ShowsFindsAndGoesBackBetweenTwoScreens()
        {
            using (Activation form = new Activation())
            {
                // Loading the form shows its first screen under its name, with that screen's actions as the menu.
                form.Show();
                BaseUserControl first = form.FindControl("ucActivate");
                Assert.Same(first, form.FindCurrrentControl());
                Assert.Equal(2, form.Menu.MenuItems.Count);

                BaseUserControl second = new BaseUserControl();
                form.ShowControl(second, "ucOther");
                Assert.Same(second, form.FindCurrrentControl());
                Assert.Same(second, form.FindControl("ucOther"));
                Assert.Null(form.FindControl("ucNone"));
                Assert.False(first.Visible);
                Assert.Empty(form.Menu.MenuItems);

                // Back: the cached first screen is shown again, not added twice, and its actions come back.
                form.ShowControl(form.FindControl("ucActivate"), "ucActivate");
                Assert.Same(first, form.FindCurrrentControl());
                Assert.True(first.Visible);
                Assert.False(second.Visible);
                Assert.Equal(2, form.Controls.Count);
                Assert.Equal(new[] { "Activate", "Cancel" }, new[] { form.Menu.MenuItems[0].Text, form.Menu.MenuItems[1].Text });
            }
        }
    }
}
