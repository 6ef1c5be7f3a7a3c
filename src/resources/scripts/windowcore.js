// windowcore
