/*
 * Declares an empty internal class CarCompare with no fields or methods.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace TorneFen.Phone.Model
{
    class CarCompare
    {
    }
}
