/*
 * Holds a generic server reply with an id, a status and a message, all kept as strings exactly as
 * received.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Shell;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
namespace TorneFen.Phone.Model
{
    public class DefaultResult
    {
        public string ID { get; set; }

        public string Status { get; set; }

        public string Message { get; set; }
    }
}
