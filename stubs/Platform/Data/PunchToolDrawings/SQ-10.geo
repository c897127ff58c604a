DRGEO 1
# Data of the cut library replacement: drawing of the cut tool SQ-10 (CutTools.csv), centred at the origin.
UNIT mm
CONTOUR OUTER
LINE -5 -5 5 -5
LINE 5 -5 5 5
LINE 5 5 -5 5
LINE -5 5 -5 -5
