DRGEO 1
# Data of the cut library replacement: drawing of the cut tool RD-10 (CutTools.csv), centred at the origin.
UNIT mm
CONTOUR OUTER
CIRCLE 0 0 5
