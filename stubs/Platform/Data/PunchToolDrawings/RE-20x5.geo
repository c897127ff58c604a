DRGEO 1
# Data of the cut library replacement: drawing of the cut tool RE-20x5 (CutTools.csv), centred at the origin.
UNIT mm
CONTOUR OUTER
LINE -10 -2.5 10 -2.5
LINE 10 -2.5 10 2.5
LINE 10 2.5 -10 2.5
LINE -10 2.5 -10 -2.5
