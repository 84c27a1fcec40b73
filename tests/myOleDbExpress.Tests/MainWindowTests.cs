/*
 * Checks that a new FormMain is an MDI container with its four top menus, and that the About box
 * it opens shows a logo and its title.
 */
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace myOleDbExpress.Tests
{
	public class MainWindowTests
	{
		[Test]
		public void MainWindowHasItsMenus()
		{
			using (FormMain main = new FormMain())
			{
				var menu = TestUtil.Get<MenuStrip>(main, "mainMenu");
				CollectionAssert.AreEqual(new[] { "File", "Tools", "Window", "About" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
				Assert.IsTrue(main.IsMdiContainer);
			}
		}

		[Test]
		public void AboutShowsTheMainWindowIcon()
		{
			using (FormMain main = new FormMain())
			{
				System.Drawing.Image logo = null;
				// The About box is read and then closed with OK inside its callback; WithDialogs
				// returns the dialog titles.
				var titles = TestUtil.WithDialogs(() => TestUtil.Click(main, "tsMenuAbout_Click"),
					f => { logo = ((AboutBox)f).logoPictureBox.Image; TestUtil.Press("OK")(f); });
				Assert.IsNotNull(logo);
				StringAssert.StartsWith("About myOleDbExpress", titles[0]);
			}
		}
	}
}
