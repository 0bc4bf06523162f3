// Stands in for the browser control library the program hosts web pages with (a wrapper of the system's
// web browser control; no registry serves it).
namespace Browser
{
    public delegate void NavigateCompleteEventHandler(object sender, NavigateCompleteEventArgs e);
}
