function defaultPreloadImage(folder) {}
