// builtinwindow
