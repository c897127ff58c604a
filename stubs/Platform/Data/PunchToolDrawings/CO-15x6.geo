DRGEO 1
# Data of the cut library replacement: drawing of the cut tool CO-15x6 (CutTools.csv), centred at the origin.
UNIT mm
CONTOUR OUTER
LINE -4.5 -3 4.5 -3
ARC 4.5 0 4.5 -3 4.5 3 CCW
LINE 4.5 3 -4.5 3
ARC -4.5 0 -4.5 3 -4.5 -3 CCW
