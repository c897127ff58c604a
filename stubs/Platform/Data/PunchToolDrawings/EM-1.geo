DRGEO 1
# Data of the cut library replacement: drawing of the cut tool EM-1 (CutTools.csv), centred at the origin.
UNIT mm
CONTOUR OUTER
CIRCLE 0 0 6
