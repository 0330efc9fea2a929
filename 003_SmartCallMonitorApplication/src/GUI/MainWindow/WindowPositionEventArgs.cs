/*
 * Carries a window's position and size. Any state other than Normal reports the whole primary
 * screen at origin 0, 0.
 */
using System; 

using System.Windows; 

namespace SmartCallMonitorApplication.GUI.MainWindow { 
    public class WindowPositionEventArgs : EventArgs { 
        public double LeftPos;
        public double TopPos;
        public double Width;
        public double Height; 
        public WindowPositionEventArgs(System.Windows.WindowState pState, double pLeft, double pTop, double pWidth, 
        double pHeight) { 
            // Maximized and Minimized both take this branch. For example, with SystemParameters
            // giving a 1920 by 1080 primary screen, the result is 0, 0, 1920, 1080.
            if (pState != WindowState.Normal) { 
                LeftPos = 0; 
                TopPos = 0; 
                Width = SystemParameters.PrimaryScreenWidth; 
                Height = SystemParameters.PrimaryScreenHeight; 
            } else { 
                LeftPos = pLeft; 
                TopPos = pTop; 
                Width = pWidth; 
                Height = pHeight; 
            } 
        } 
    } 
}
