// The default style's script. Both controls call defaultPreloadImage with the style folder; this
// style draws with plain css, so there are no images to preload.
function defaultPreloadImage(folder) {
}
