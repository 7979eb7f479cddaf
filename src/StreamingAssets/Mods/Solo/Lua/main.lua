-- Descriptors of the solo game. Every global made here with Create or Clone is a descriptor
-- whose id is the global's name (SAudio.Get(id) finds a CSound by it).

local function Sound(clip)
	local s = Create("CSound")
	s.m_clipName = clip
	return s
end

-- Player
jump = Sound("jump")
fall = Sound("fall")
fall_water = Sound("fall_water")
hurt = Sound("hurt")
jetpack = Sound("jetpack")
miniaturizor = Sound("miniaturizor")
potions = Sound("potions")
teleport = Sound("teleport")

-- World
rain = Sound("rain")
waterfall = Sound("waterfall")
lava = Sound("lava")
fireForest = Sound("fireForest")

-- Weapons and defenses
gun = Sound("gun")
laser = Sound("laser")
rocket = Sound("rocket")
turret = Sound("turret")
ceilingTurret = Sound("ceilingTurret")
rocketHit = Sound("rocketHit")
fireImpact = Sound("fireImpact")
droneFire = Sound("droneFire")

-- Monsters and bosses
monsterHit = Sound("monsterHit")
monsterFire = Sound("monsterFire")
balrog = Sound("balrog")
balrogFire = Sound("balrogFire")
bossCrab = Sound("bossCrab")
bossCrabScream = Sound("bossCrabScream")
bossDweller = Sound("bossDweller")
