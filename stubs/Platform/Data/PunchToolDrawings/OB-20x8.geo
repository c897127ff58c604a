DRGEO 1
# Data of the cut library replacement: drawing of the cut tool OB-20x8 (CutTools.csv), centred at the origin.
UNIT mm
CONTOUR OUTER
LINE -6 -4 6 -4
ARC 6 0 6 -4 6 4 CCW
LINE 6 4 -6 4
ARC -6 0 -6 4 -6 -4 CCW
