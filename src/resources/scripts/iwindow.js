// iwindow
