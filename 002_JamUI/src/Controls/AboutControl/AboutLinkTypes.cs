/*
 * Enumerates six link kinds, from Home through Mail, with default numbering.
 */
namespace Jam.UI.Controls.AboutControl
{
    enum AboutLinkTypes
    {
        Home,
        ProductPage,
        Ordering,
        CustomerArea,
        Support,
        Mail
    }
}
